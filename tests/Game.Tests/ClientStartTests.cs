using System;
using System.IO;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>
/// The client's start from its first scene (as the host loads it), and the version check against
/// the CDN that the start rests on.
/// </summary>
public class ClientStartTests
{
    [Fact]
    public void TheFirstSceneStartsThePublisherWithNoOneSignedInInVirtualModeOnTheCdnOfTheSetting()
    {
        eGameMode gameMode = StateManager.GameMode;
        ePublisherType publisher = PublisherManager.Instance.GetCurPublisherType();
        // The error report's dump server (host/dumpserver.py), which the client's log goes to on an exception.
        string root = ServerRunTests.Servers.Root, dumps = Path.Combine(root, "run/ftp/dump");
        if (Directory.Exists(dumps)) Directory.Delete(dumps, true);
        var dump = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("/usr/bin/python3", "host/dumpserver.py") { WorkingDirectory = root, UseShellExecute = false });
        try
        {
            Assert.True(RunUntil(() => ServerRunTests.Servers.Listening("127.0.0.1", 2121), 30), "dump server");
            // A new process's string table, which the loading fills once (a second fill throws before the package check).
            StringTable strings = UnityEngine.Object.FindObjectOfType<StringTable>();
            if (strings != null) UnityEngine.Object.DestroyImmediate(strings.gameObject);
            Host.RegisterScenes();
            EngineLoop.LoadSceneNow("FirstScene");
            FirstUI_EventHandler firstUI = FirstUI_EventHandler.Instance;
            Assert.NotNull(firstUI);

            // The publisher's web server (the setting's 127.0.0.1) does not answer: the CDN is the
            // setting's folder under data/.
            Assert.True(RunUntil(() => !string.IsNullOrEmpty(firstUI.GotCDNAddress), 30));
            Assert.Equal(new Uri(Path.Combine(Application.dataPath, "CDN") + "/").AbsoluteUri, firstUI.GotCDNAddress);
            Assert.Equal(ePublisherType.DEFAULT, PublisherManager.Instance.GetCurPublisherType());
            Assert.Equal(ePublisherState.START_SUCCESSED_NO_LOGIN, PublisherManager.Instance.PUBLISHER_STATE);
            Assert.True(string.IsNullOrEmpty(PublisherManager.Instance.GetPlayerID()));
            Assert.Equal(eNetworkMode.E_NETWORK_MODE_VIRTUAL, NetworkManager.Instance.NETWORK_MODE);

            // The package check (native library, classes, code) stays in force: off Android it
            // cannot pass, and the loader goes no further than it.
            int frame = Time.frameCount + 30;
            RunUntil(() => Time.frameCount >= frame, 30);
            Assert.Null(DataLoader.s_Loader);
            Assert.Equal(eGameMode.E_GAME_MODE_CLIENT, StateManager.GameMode);
            Assert.Contains(Directory.GetFiles(dumps, "*.log", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("AndroidJavaObject com.unity3d.player.UnityPlayer"));

            // Nor does a reset pass it: away for more than three minutes, the box's OK starts the client over, and no title
            // and no login come where the loading stopped at the check.
            MessageBox_EventHandler restart = BoxAfter(() => EngineLoop.PauseApplication(181f), "Pf_Gui_MessageBox_OK");
            Click(restart.transform.Find("OK"));
            frame = Time.frameCount + 30;
            RunUntil(() => Time.frameCount >= frame, 30);
            Assert.Null(MainTitle_EventHandler.instance);
            Assert.NotEqual(eStateType.E_STATE_TYPE_TITLE, StateManager.Instance.GetCurrentStateType());
            Assert.Null(DataLoader.s_Loader);
        }
        finally
        {
            dump.Kill();
            dump.WaitForExit();
            EngineLoop.LoadSceneNow("EmptyScene");
            StateManager.GameMode = gameMode;
            // The publisher that the first scene started reads that scene's web server address, now gone: a manager that a
            // later class makes would fail in its Init on it.
            PublisherManager.Instance.SelectPublisher(publisher);
        }
    }

    [Fact]
    public void TheVersionCheckFetchesTheBundlesTheCacheLacksOrHoldsInAnotherVersion()
    {
        string cdn = Path.Combine(Path.GetTempPath(), "cdn_" + Guid.NewGuid().ToString("N"));
        string cache = Path.Combine(Application.persistentDataPath, "AssetBundles");
        string cacheList = Path.Combine(cache, VersionChecker.VERSION_FILE);
        string savedList = File.Exists(cacheList) ? File.ReadAllText(cacheList) : null;
        string[] bundles = { "test_bundle_a", "test_bundle_b" };
        VersionChecker checker = VersionChecker.Instance;
        try
        {
            Directory.CreateDirectory(cdn);
            if (savedList != null) File.Delete(cacheList);
            File.WriteAllText(Path.Combine(cdn, "test_bundle_a"), "aaaa");
            File.WriteAllText(Path.Combine(cdn, "test_bundle_b"), "bb");
            string url = new Uri(cdn + "/").AbsoluteUri;
            Action<string> publish = list => File.WriteAllText(Path.Combine(cdn, VersionChecker.VERSION_FILE), list);
            Func<bool> check = () =>
            {
                checker.StartCoroutine(checker.CheckVersion(url));
                return RunUntil(() => checker.AssetState != eVCstate.TRY_LOAD_SERVER_XML, 30);
            };

            // Nothing in the cache: every bundle of the list is fetched.
            publish("<version value=\"2.0.1\"><bundle name=\"test_bundle_a\" ver=\"1\" size=\"4\"/><bundle name=\"test_bundle_b\" ver=\"1\" size=\"2\"/></version>");
            Assert.True(check());
            Assert.Equal(eVCstate.FINISH_LOAD_SERVER_XML, checker.AssetState);
            Assert.Equal(2, checker.NEED_DOWNLOAD);
            Assert.Equal(6d, checker.NEED_SIZE);

            checker.StartCoroutine(checker.LoadAssets(null));
            Assert.True(RunUntil(() => checker.NEED_DOWNLOAD == 0 || checker.AssetState == eVCstate.ASSET_DOWN_FAILED, 30));
            Assert.Equal("aaaa", File.ReadAllText(Path.Combine(cache, "test_bundle_a")));
            Assert.Equal("2.0.1", checker.GetCurVerString());

            // Up to date: nothing to fetch. A bundle in another version (older or newer) is fetched again.
            Assert.True(check());
            Assert.Equal(0, checker.NEED_DOWNLOAD);
            publish("<version value=\"2.0.2\"><bundle name=\"test_bundle_a\" ver=\"1\" size=\"4\"/><bundle name=\"test_bundle_b\" ver=\"0\" size=\"2\"/></version>");
            Assert.True(check());
            Assert.Equal(1, checker.NEED_DOWNLOAD);
            Assert.Equal(2d, checker.NEED_SIZE);

            // A list the CDN does not have is a failed connection, told to the callback.
            File.Delete(Path.Combine(cdn, VersionChecker.VERSION_FILE));
            bool told = false;
            checker.CDN_CONNECT_FAIL_CALLBACK = () => told = true;
            Assert.True(check());
            Assert.Equal(eVCstate.FAIL_LOAD_SERVER_XML, checker.AssetState);
            Assert.True(told);
        }
        finally
        {
            checker.CDN_CONNECT_FAIL_CALLBACK = null;
            GiveBackTheCache(savedList, cdn, bundles);
        }
    }

    [Fact]
    public void AStartWithABundleToFetchAsksForThePatchAndAFailedFetchAsksToRetryAndBothGoOnByClicksToTheTitle()
    {
        eGameMode gameMode = StateManager.GameMode;
        ePublisherType publisher = PublisherManager.Instance.GetCurPublisherType();
        string cdn = Path.Combine(Path.GetTempPath(), "cdn_" + Guid.NewGuid().ToString("N"));
        string cache = Path.Combine(Application.persistentDataPath, "AssetBundles");
        string cacheList = Path.Combine(cache, VersionChecker.VERSION_FILE);
        string savedList = File.Exists(cacheList) ? File.ReadAllText(cacheList) : null;
        try
        {
            // The CDN lists a bundle of 2.5 MB that the cache lacks, and does not hold it yet.
            Directory.CreateDirectory(cdn);
            File.WriteAllText(Path.Combine(cdn, VersionChecker.VERSION_FILE), "<version value=\"2.0.1\"><bundle name=\"test_bundle_a\" ver=\"1\" size=\"2621440\"/></version>");
            StartToTheTitle(firstUI =>
            {
                firstUI.GotCDNAddress = new Uri(cdn + "/").AbsoluteUri;
                // The question tells the size; No asks whether to end the game, whose Cancel goes back to the question.
                GameObject patch = null, endGame = null, reconnect = null;
                Assert.True(RunUntil(() => (patch = GameObject.Find("Patch")) != null, 5), "patch question");
                Assert.Equal("(2.5MB)", patch.transform.Find("Size").GetComponent<UILabel>().text);
                Click(patch.transform.Find("No"));
                Assert.True(RunUntil(() => (endGame = GameObject.Find("EndGame")) != null, 5), "end box");
                Click(endGame.transform.Find("Cancel"));
                Assert.False(endGame.activeSelf);
                Assert.True(patch.activeSelf);

                // Download: the fetch fails, and the box asks to retry; once the CDN holds the bundle, Retry fetches it.
                Click(patch.transform.Find("Download"));
                Assert.False(patch.activeSelf);
                Assert.True(RunUntil(() => (reconnect = GameObject.Find("Reconnect")) != null, 5), "reconnect box");
                File.WriteAllText(Path.Combine(cdn, "test_bundle_a"), "aaaa");
                Click(reconnect.transform.Find("Retry"));
                Assert.True(RunUntil(() => !reconnect.activeSelf && VersionChecker.Instance.NEED_DOWNLOAD == 0, 5), "fetched");
            });
            Assert.Equal("aaaa", File.ReadAllText(Path.Combine(cache, "test_bundle_a")));
            Assert.Equal("2.0.1", VersionChecker.Instance.GetCurVerString());
        }
        finally
        {
            // The start is undone as LobbyFixture's is, and the publisher that the first scene started gives way to the one found.
            ClearScreens();
            if (DataLoader.s_Loader != null) UnityEngine.Object.DestroyImmediate(DataLoader.s_Loader.gameObject);
            DataLoader.s_Loader = null;
            PacketGateKeeper.Clear();
            SaveTermsAgreement.InitializeSavedTerms();
            EngineLoop.LoadSceneNow("EmptyScene");
            StateManager.GameMode = gameMode;
            PublisherManager.Instance.SelectPublisher(publisher);
            GiveBackTheCache(savedList, cdn, "test_bundle_a");
        }
    }

    [Fact]
    public void ThePublisherPagesLoaderThatSetsUpTheBundleManagerLoadsItsConfigurationAgainOnceTheManagerIsUp()
    {
        // The start's page settings (data/Resources/FendeVio.asset), with the bundle manager set up by the loader.
        var fendevio = UnityEngine.Object.Instantiate(Resources.Load<FendeVio.FendeVioManager>("FendeVio"));
        fendevio.initAssetBundleManager = true;
        fendevio.assetbundleManagerObjectName = "AssetBundleManager";
        var loader = new GameObject("FendeVioLoader").AddComponent<FendeVio.FendeVioLoader>();
        string url = AssetBundleManager.BaseDownloadingURL;
        try
        {
            for (int run = 1; run <= 2; run++)
            {
                fendevio.configuration = null;
                loader.StartCoroutine(loader.Initialize(fendevio));
                Assert.True(RunUntil(() => fendevio.loadState == FendeVio.Enum.LoadState.FinishLoadConfiguration, 5), "run " + run);
                Assert.NotNull(fendevio.configuration);
            }
        }
        finally
        {
            UnityEngine.Object.Destroy(loader.gameObject);
            AssetBundleManager.BaseDownloadingURL = url;
        }
    }

    [Fact]
    public void AGameDataCheckWhoseDownloadFailsEndsWithNothingKeptOrLoaded()
    {
        // The setting's CDN (data/CDN/) holds no game data for this version: both the check and the download fail.
        GameDataManager gameData = BaseManager<GameDataManager>.Instance;
        bool ended = false;
        System.Collections.IEnumerator Check()
        {
            yield return gameData.CheckNewVersionGameData(null);
            ended = true;
        }
        gameData.StartCoroutine(Check());
        Assert.True(RunUntil(() => ended, 30), "the check did not end");
        Assert.Equal(string.Empty, gameData.GetData("GAME_DATA"));
    }

    [Fact]
    public void AnXmlFileThatDoesNotParseLoadsAsNothing()
    {
        string file = Path.GetTempFileName();
        try
        {
            File.WriteAllText(file, "<version value=\"2.0.1\"><bundle");
            Assert.Null(XmlTool.loadXml(file));
            File.WriteAllText(file, "<version value=\"2.0.1\"/>");
            Assert.Equal("2.0.1", XmlTool.loadXml(file).DocumentElement.GetAttribute("value"));
        }
        finally
        {
            File.Delete(file);
        }
    }

    /// <summary>The cache's list as it was, without the test's bundles, and the client's version read again from it, as at a
    /// new start; the test's CDN goes.</summary>
    static void GiveBackTheCache(string savedList, string cdn, params string[] bundles)
    {
        string cache = Path.Combine(Application.persistentDataPath, "AssetBundles"), cacheList = Path.Combine(cache, VersionChecker.VERSION_FILE);
        typeof(VersionChecker).GetField("m_strCurVersion", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(VersionChecker.Instance, null);
        foreach (string bundle in bundles) File.Delete(Path.Combine(cache, bundle));
        if (savedList != null) File.WriteAllText(cacheList, savedList); else File.Delete(cacheList);
        Directory.Delete(cdn, true);
    }
}
