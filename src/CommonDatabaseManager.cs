/*
 * Runs stored procedures on the common MySQL database off the calling thread, and spreads users
 * across game databases. Each public request builds a parameter dictionary and calls Process,
 * which resets the bucket and starts _ProcessAsync as an asynchronous delegate. _ProcessAsync
 * opens a pooled connection, executes the procedure and collects every non-empty result set as
 * rows of column values. It then calls the result callback to fill the bucket, and finally calls
 * completeFunc. m_gameDatabaseInfoDic maps game database index to user count. It is filled from
 * GetGameDBInfo and handed out round-robin by AssignGameDatabase, both under a lock on the
 * dictionary, because callbacks run on worker threads.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using MySql.Data.MySqlClient;

public class CommonDatabaseManager : BaseManager<CommonDatabaseManager>
{
	private delegate void                   AsyncConnectioinOpen();
    private delegate MySqlDataReader        AsyncExecuteReader();
    /// <summary>
    /// Result callbacks receive one list per non-empty result set, each a list of rows. bResult is
    /// true unless a pResult output parameter was requested and came back zero.
    /// </summary>
    public delegate void                    ExecuteResultCallback(List<List<object[]>> resultValueList, int recordsAffected, CommonDBBucket commonBucket, bool bResult);
    private delegate void                   AsyncProcessEventHandler(string procedureName, Dictionary<string, object> parameterDic, CommonDBBucket commonDBBucket, ExecuteResultCallback resultCallback, Action<CommonDBBucket> completeFunc, bool bUseResultParameter);

    private MySqlConnectionStringBuilder    m_connectionStringBuilder;
    /// <summary>
    /// Game database index mapped to its user count. Every access locks this dictionary, because
    /// result callbacks write it from worker threads.
    /// </summary>
    private Dictionary<int, int>            m_gameDatabaseInfoDic = new Dictionary<int, int>();
    /// <summary>
    /// Position, in the dictionary's enumeration order, of the entry AssignGameDatabase hands out
    /// next.
    /// </summary>
    private int                             m_currentDBIndexOrder = 0;

    #region CommonDBManager
    //----------------------------------------------------------------------------------------------
    public CommonDatabaseManager()
	{
	}

	public override void	Init()
	{
        LoadConfig();
    }

    private void OnApplicationQuit()
    {
        // Pooling is on, so pooled connections stay open after each query disposes its connection;
        // this closes them.
        MySqlConnection.ClearAllPools();
    }

    /// <summary>
    /// Without a Common lobby entry the builder stays null, and every later query ends in
    /// _ProcessAsync's catch. A conversion error thrown here is swallowed, leaving only the fields
    /// set before it.
    /// </summary>
    private void LoadConfig()
    {
		SimpleJSON.JSONNode	NodeInfo = ServerInfoManager.GetSpecificInfo(eGameMode.E_GAME_MODE_LOBBY, "Common");
		if (null == NodeInfo)
			return;
		
		try
		{
			m_connectionStringBuilder = new MySqlConnectionStringBuilder();
			m_connectionStringBuilder.Server = JSONDataStruct.GetDataString(NodeInfo, "Data Source");
			m_connectionStringBuilder.Port = Convert.ToUInt32(JSONDataStruct.GetDataInt(NodeInfo, "Port"));
			m_connectionStringBuilder.UserID = JSONDataStruct.GetDataString(NodeInfo, "User ID");
			m_connectionStringBuilder.Password = JSONDataStruct.GetDataString(NodeInfo, "Password");
			m_connectionStringBuilder.Database = JSONDataStruct.GetDataString(NodeInfo, "Initial Catalog");
            m_connectionStringBuilder.AllowUserVariables = JSONDataStruct.GetDataBool(NodeInfo, "AllowUserVariables");
            m_connectionStringBuilder.CharacterSet = JSONDataStruct.GetDataString(NodeInfo, "CharSet");
            m_connectionStringBuilder.Pooling = true;
            // Every query opens and closes its own connection, so the pool keeps at least ten
            // connections ready.
            m_connectionStringBuilder.MinimumPoolSize = 10;
            m_connectionStringBuilder.CheckParameters = false;
		}
		catch (Exception) { }
	}

    private void Start()
    {
        // Loads the index-to-count table with no bucket and no completeFunc, so its only effect is
        // on m_gameDatabaseInfoDic and the rotation start.
        Process(@"GetGameDBInfo", null, null, GetGameDBInfoCallback, null, false);
    }

    /// <summary>
    /// Round-robin over positions. With three entries and m_currentDBIndexOrder 2, it returns the
    /// third key and wraps the order to 0. It needs at least one entry, which GetGameDBInfoCallback
    /// supplies.
    /// </summary>
    public int AssignGameDatabase()
    {
        lock (m_gameDatabaseInfoDic)
        {
            int nDBIndex = m_gameDatabaseInfoDic.ElementAt(m_currentDBIndexOrder).Key;
            m_currentDBIndexOrder += 1;
            if(m_gameDatabaseInfoDic.Count <= m_currentDBIndexOrder)
                m_currentDBIndexOrder = 0;

            return nDBIndex;
        }
    }

    /// <summary>
    /// Returns at once; the query runs on a thread-pool thread via BeginInvoke. The bucket is reset
    /// first, so a coroutine yielding it waits and Result reads NotResponsed until a callback sets
    /// it.
    /// </summary>
    private void Process(string procedureName, Dictionary<string, object> parameterDic, CommonDBBucket commonDBBucket, ExecuteResultCallback resultCallback, System.Action<CommonDBBucket> completeFunc, bool bUseResultParameter)
    {
        if (string.IsNullOrEmpty(procedureName))
            return;

        if (commonDBBucket != null)
        {
            commonDBBucket.IsResponsed = false;
            commonDBBucket.Result = eDBErrorCode.NotResponsed;
        }

        AsyncProcessEventHandler handler = _ProcessAsync;
        handler.BeginInvoke(procedureName, parameterDic, commonDBBucket, resultCallback, completeFunc, bUseResultParameter, 
        new AsyncCallback(this._AsyncResult), null);
    }

    private void _AsyncResult(IAsyncResult ar)
    {
        System.Runtime.Remoting.Messaging.AsyncResult result = (System.Runtime.Remoting.Messaging.AsyncResult)ar;
        AsyncProcessEventHandler handler = (AsyncProcessEventHandler)result.AsyncDelegate;
        // EndInvoke pairs each BeginInvoke, releasing the call's resources and rethrowing here
        // anything that escaped _ProcessAsync.
        handler.EndInvoke(ar);
    }

    private void _ProcessAsync(string procedureName, Dictionary<string, object> parameterDic, CommonDBBucket commonDBBucket, ExecuteResultCallback resultCallback, System.Action<CommonDBBucket> completeFunc, bool bUseResultParameter)
    {
        if (string.IsNullOrEmpty(procedureName))
            return;

        try
        {
            using (MySqlConnection connect = new MySqlConnection(m_connectionStringBuilder.ConnectionString))
            {
                #region CalTime Qeury OpenTime
                long ticks = DateTime.Now.Ticks;
                connect.Open();
                DateTime totalTime = DateTime.Now - new TimeSpan(ticks);
                #endregion

                using (MySqlCommand command = MakeCommand(connect, procedureName, parameterDic, bUseResultParameter))
                {
                    MySqlParameter resultParameter = null;
                    if (bUseResultParameter)
                        resultParameter = command.Parameters["pResult"];

                    #region CalTime Qeury ReadTime
                    ticks = DateTime.Now.Ticks;
                    MySqlDataReader dataReader = command.ExecuteReader();
                    totalTime = DateTime.Now - new TimeSpan(ticks);
                    #endregion

                    // An early return here still runs the finally block, so completeFunc fires
                    // with Result left at NotResponsed.
                    if (dataReader == null)
                        return;

                    using (dataReader)
                    {
                        List<List<object[]>> resultValueList = GetResultValueList(dataReader);
                        // The reader is closed before the callback because MySQL delivers output
                        // parameters such as pResult, and RecordsAffected, only after the result
                        // sets are consumed.
                        dataReader.Close();

                        if(resultCallback != null)
                            resultCallback(resultValueList, dataReader.RecordsAffected, commonDBBucket, (resultParameter == null ? (true) : Convert.ToBoolean(resultParameter.Value)));
                    }

                    command.Dispose();
                }
                connect.Close(); 
            }
        }
        catch (Exception)
        {
            // An exception thrown by the result callback is also caught here, and replaces
            // whatever Result the callback had set with Failed.
            if (commonDBBucket != null)
                commonDBBucket.Result = eDBErrorCode.Failed;
        }
        finally
        {
            // completeFunc runs whether the query succeeded, threw or returned early, so waiters
            // can always be released; a failed connection (or missing config) or query leaves the
            // bucket's Result Failed.
            if (completeFunc != null)
                completeFunc(commonDBBucket);
        }
    }

    /// <summary>
    /// Builds a stored-procedure call. Entries with empty keys are skipped and values are passed as
    /// given, null included. pResult is appended after the inputs as an Int32 output.
    /// </summary>
    private MySqlCommand MakeCommand(MySqlConnection connection, string procedureName, Dictionary<string, object> parameterDic, bool bUseResultParameter)
    {
        if (connection == null)
            return null;

        MySqlCommand command = connection.CreateCommand();
        command.CommandType = CommandType.StoredProcedure;
        command.CommandText = procedureName;

        if (parameterDic != null && 0 < parameterDic.Count)
        {
            foreach (var item in parameterDic)
            {
                string key = item.Key;
                object value = item.Value;
                if (string.IsNullOrEmpty(key))
                    continue;

                command.Parameters.AddWithValue(item.Key, value);
            }
        }

        if (bUseResultParameter)
        {
            MySqlParameter result = command.Parameters.Add("pResult", MySqlDbType.Int32);
            result.Direction = ParameterDirection.Output;
        }

        return command;
    }

    /// <summary>
    /// Result sets without rows are left out, so index 0 in a callback is the first set that had
    /// rows. For example, a procedure returning an empty set and then two rows yields one list
    /// holding two rows. Any read error returns null, which each callback here treats as no data.
    /// </summary>
    private List<List<object[]>> GetResultValueList(MySqlDataReader dataReader)
    {
        if (dataReader == null)
            return null;

        try
        {
            List<List<object[]>> resultValueList = new List<List<object[]>>();
            do
            {
                if (dataReader.HasRows)
                {
                    List<object[]> rowValueList = new List<object[]>();

                    while (dataReader.Read())
                    {
                        // VisibleFieldCount sizes each row to the columns of the current result
                        // set.
                        object[] objects = new object[dataReader.VisibleFieldCount];
                        dataReader.GetValues(objects);
                        rowValueList.Add(objects);
                    }

                    resultValueList.Add(rowValueList);
                }
            }
            while (dataReader.NextResult());

            return resultValueList;
        }
        catch (Exception) { return null; }
    }
#endregion

#region Game DB
    /// <summary>
    /// Merges rows of (index, count) into the dictionary, skipping rows without exactly two
    /// columns. It then starts the rotation at the entry with the fewest users.
    /// </summary>
    private void GetGameDBInfoCallback(List<List<object[]>> resultValueList, int recordsAffected, CommonDBBucket commonBucket, bool bResult)
    {
        if (resultValueList == null || resultValueList.Count == 0)
            return;

        List<object[]> gameDBInfoList = resultValueList.ElementAt(0);
        if (gameDBInfoList == null || gameDBInfoList.Count == 0)
            return;

        // The lock covers the whole try, so AssignGameDatabase cannot read a half-updated table.
        lock (m_gameDatabaseInfoDic)
        try
        {
            foreach (var item in gameDBInfoList)
            {
                if (item.Length != 2)
                    continue;

                int nDBIndex = Convert.ToInt32(item[0]);
                int nUserCount = Convert.ToInt32(item[1]);

                if (m_gameDatabaseInfoDic.ContainsKey(nDBIndex) == true)
                    m_gameDatabaseInfoDic[nDBIndex] = nUserCount;
                else
                    m_gameDatabaseInfoDic.Add(nDBIndex, nUserCount);
            }

            // nindex holds the smallest count seen and value holds its position. Counts {1:50,
            // 2:20, 3:30} give value 1, so the next assignment returns index 2. On ties the
            // earlier entry wins, because the test is strict.
            int nindex = int.MaxValue;
            int value = 0;
            for (int i = 0; i < m_gameDatabaseInfoDic.Count; ++i)
            {
                KeyValuePair<int, int> entry = m_gameDatabaseInfoDic.ElementAt(i);
                if (entry.Value < nindex)
                {
                    nindex = entry.Value;
                    value = i;
                }
            }

            m_currentDBIndexOrder = value;
            if(commonBucket != null)
                commonBucket.Result = eDBErrorCode.Success;
        }
        catch (Exception)
        {
            if(commonBucket != null)
                commonBucket.Result = eDBErrorCode.Failed;           
        }
    }

    public void AddGameDatabaseCount(int dbIndex)
    {
        Dictionary<string, object> parameterDic = new Dictionary<string, object>();
        parameterDic.Add("pDBIndex", dbIndex);

        // Its result rows go through the same callback, so any two-column rows it returns refresh
        // the counts and reset the rotation start.
        Process(@"AddGameDBInfoCount", parameterDic, null, GetGameDBInfoCallback, null, false);
    }
#endregion

#region Account Data
    /// <summary>
    /// Each account read needs a bucket whose AccountInfo is already set, because the callback
    /// fills that object in place. On false no query runs and completeFunc is never called.
    /// </summary>
    public bool GetAccountInfoByNickName(string strNickName, AccountInfoBucket accountInfoBucket, Action<CommonDBBucket> completeFunc)
    {
        if (accountInfoBucket == null || accountInfoBucket.AccountInfo == null)
            return false;
        
        Dictionary<string, object> parameterDic = new Dictionary<string, object>();
        parameterDic.Add("pNickName", strNickName);

        Process(@"GetAccountInfoByNickName", parameterDic, accountInfoBucket, GetAccountDataCallback, completeFunc, false);
        return true;
    }

    public bool GetAccountInfoByPlayerID(string strPlayerID, AccountInfoBucket accountInfoBucket, Action<CommonDBBucket> completeFunc)
    {
        if (accountInfoBucket == null || accountInfoBucket.AccountInfo == null)
            return false;

        Dictionary<string, object> parameterDic = new Dictionary<string, object>();
        parameterDic.Add("pPlayerId", strPlayerID);

        Process(@"GetAccountInfoByPlayerId", parameterDic, accountInfoBucket, GetAccountDataCallback, completeFunc, false);
        return true;
    }

    public bool GetAccountData(AccountInfoBucket accountInfoBucket, Action<CommonDBBucket> completeFunc)
    {
        if (accountInfoBucket == null || accountInfoBucket.AccountInfo == null || string.IsNullOrEmpty(accountInfoBucket.AccountInfo.PlayerId))
            return false;

        Dictionary<string, object> parameterDic = new Dictionary<string, object>();
        parameterDic.Add("pPlayerId", accountInfoBucket.AccountInfo.PlayerId);

        Process(@"GetAccountInfo", parameterDic, accountInfoBucket, GetAccountDataCallback, completeFunc, false);
        return true;
    }

    private void GetAccountDataCallback(List<List<object[]>> resultValueList, int recordsAffected, CommonDBBucket commonBucket, bool bResult)
    {
        #region Check Instance Data
        var castBucket = commonBucket as AccountInfoBucket;
        if (castBucket == null)
            return;

        AccountInfoData accountInfo = castBucket.AccountInfo;
        if (accountInfo == null)
            return;

		// Success is set before the row checks. When no account matches, Result still reads
		// Success and the cleared NickName is the only sign.
		castBucket.Result = eDBErrorCode.Success;
        accountInfo.NickName = string.Empty;

        if (resultValueList == null || resultValueList.Count == 0)
            return;

        List<object[]> dataInfoList = resultValueList.ElementAt(0);
        if (dataInfoList == null || dataInfoList.Count == 0)
            return;
        #endregion

        try
        {
            // Only the first row is read, with columns in this order: player id, access token,
            // language, market, country, nickname, database index, reload flag. A throw partway,
            // such as an unknown market name in Enum.Parse, leaves the earlier fields set and
            // Result Failed.
            object[] dataInfo = dataInfoList[0];
            accountInfo.PlayerId = HavanaGlobal.GetString(dataInfo[0]);
            accountInfo.AccessToken = HavanaGlobal.GetString(dataInfo[1]);
			accountInfo.SetLanguage(HavanaGlobal.GetString(dataInfo[2]));
			String strMarketType = HavanaGlobal.GetString(dataInfo[3]);
			// An empty market keeps the existing Market; otherwise the name is matched ignoring
			// case.
			if(!string.IsNullOrEmpty(strMarketType))
				accountInfo.Market = (eAccountMarketType)Enum.Parse(typeof(eAccountMarketType), strMarketType, true);
			accountInfo.SetCountry(HavanaGlobal.GetString(dataInfo[4]));
            accountInfo.NickName = HavanaGlobal.GetString(dataInfo[5]);
            accountInfo.DatabaseIndex = HavanaGlobal.GetInteger(dataInfo[6]);
            // Only 1 sets ReloadDB; 0 or any other value clears it.
            accountInfo.ReloadDB = (HavanaGlobal.GetInteger(dataInfo[7]) == 1 ? true : false);
        }
        catch (Exception)
        {
            castBucket.Result = eDBErrorCode.Failed;
        }
    }

    /// <summary>
    /// Requires PlayerId and NickName. A null Language or Country is sent as a null parameter. The
    /// procedure's pResult decides Success or Failed.
    /// </summary>
    public bool SetAccountData(AccountInfoBucket accountInfoBucket, Action<CommonDBBucket> completeFunc)
    {
        if (accountInfoBucket == null || accountInfoBucket.AccountInfo == null || string.IsNullOrEmpty(accountInfoBucket.AccountInfo.PlayerId) || string.IsNullOrEmpty(accountInfoBucket.AccountInfo.NickName))
            return false;

        AccountInfoData accountInfo = accountInfoBucket.AccountInfo;
        Dictionary<string, object> parameterDic = new Dictionary<string, object>();
        parameterDic.Add("pPlayerId" ,accountInfo.PlayerId);
        parameterDic.Add("pZAT", accountInfo.AccessToken);
        parameterDic.Add("pLang", accountInfo.Language == null ? null : accountInfo.Language.TwoLetterISOLanguageName);
        parameterDic.Add("pMarket", accountInfo.Market);
        parameterDic.Add("pCountry", accountInfo.Country == null ? null : accountInfo.Country.TwoLetterISORegionName);
        parameterDic.Add("pNickName", accountInfo.NickName);
        parameterDic.Add("pShardingIndex", accountInfo.DatabaseIndex);

        Process(@"SetAccountInfo", parameterDic, accountInfoBucket, SetAccountDataCallback, completeFunc, true);
        return true;
    }

    private void SetAccountDataCallback(List<List<object[]>> resultValueList, int recordsAffected, CommonDBBucket commonBucket, bool bResult)
    {
        // Relies on a non-null bucket, which SetAccountData always passes. bResult is pResult
        // converted to bool.
        commonBucket.Result = (bResult ? eDBErrorCode.Success : eDBErrorCode.Failed);
    }
    #endregion

    #region Account Login
    /// <summary>
    /// Nothing reports the outcome: no bucket, result callback or completeFunc is passed.
    /// </summary>
    public void UpdateLastLoginTime(string playerId)
    {
        if (string.IsNullOrEmpty(playerId))
            return;

        Dictionary<string, object> parameterDic = new Dictionary<string, object>();
        parameterDic.Add("pPlayerId", playerId);

        Process(@"UpdateLastLoginTime", parameterDic, null, null, null, false);
    }
    #endregion

    #region Withdraw
    /// <summary>
    /// True means only that the call was started, not that the user was deleted; the outcome is not
    /// reported.
    /// </summary>
    public bool DeleteWithdrawGameUsers(string deleteUser)
    {
        if(string.IsNullOrEmpty(deleteUser))
            return false;

        Dictionary<string, object> parameterDic = new Dictionary<string, object>();
        parameterDic.Add("pPlayerID", deleteUser);

        Process(@"WithdrawUser", parameterDic, null, null, null, false);
        return true;
    }
    #endregion
}
