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
            // The client's version is read again from the cache list, as at a new start.
            typeof(VersionChecker).GetField("m_strCurVersion", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(checker, null);
            foreach (string bundle in bundles) File.Delete(Path.Combine(cache, bundle));
            if (savedList != null) File.WriteAllText(cacheList, savedList); else File.Delete(cacheList);
            Directory.Delete(cdn, true);
        }
    }
}
