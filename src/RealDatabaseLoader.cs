/*
 * Base Unity component for a user-data loader. It holds the RealDatabase the loader works against,
 * reports which kind of loader it is, and declares the queries and loading steps every concrete
 * loader must supply. Queries return a GameDBBucket for one database index. Each instance manager
 * is then filled from such a bucket by a public Load method, which returns a Unity Coroutine and
 * has a protected iterator of the same name with a leading underscore.
 */
using UnityEngine;
using System.Collections;

// 각 DB 별로 로딩 시 주력하는 부분이 다를 수 있기 때문에 추상화했습니다.
public abstract class RealDatabaseLoader : MonoBehaviour
{
    /// <summary>
    /// This is null until SetUserDatabase is called, and nothing here checks it, so a loader must
    /// be given its database before use.
    /// </summary>
    protected RealDatabase m_database;
    public RealDatabase DATA_BASE { get { return m_database; } }
    /// <summary>
    /// TYPE_NONE marks the base class; each concrete loader overrides this with its own kind, and
    /// the Redis loader returns TYPE_REDIS.
    /// </summary>
    public virtual eRealDBLoaderType TYPE { get { return eRealDBLoaderType.TYPE_NONE; } }

    //----------------------------------------------------------------------------------------

    public void SetUserDatabase(RealDatabase database) { m_database = database; }

    //----------------------------------------------------------------------------------------

    // 각 DB 종류별로 조회 방식이 다르기 때문에 abstract로 선언합니다.
    public abstract GameDBBucket GetManager(int dbIndex, eInstanceManagerType managerType, string userUUID, eRedisStoreType storeType = eRedisStoreType.String);
    /// <summary>
    /// Fetches a single entry of the given bucket type. Unlike GetManager, it takes the entry
    /// identifier strUUID alongside userUUID, and storeType defaults to String.
    /// </summary>
    public abstract GameDBBucket GetData(int dbIndex, eDataBucketType bucketType, string strUUID, string userUUID, eRedisStoreType storeType = eRedisStoreType.String);
    /// <summary>
    /// Fetches every entry of a bucket type; key and userUUID are optional and default to empty
    /// strings.
    /// </summary>
    public abstract GameDBBucket GetDataAll(int dbIndex, eDataBucketType bucketType, string key = "", string userUUID = "", eRedisStoreType storeType = eRedisStoreType.String);
    
    // 이하. 각 InstanceManager 에 대한 로딩 함수
    // DB 종류 따라 차이가 많기 때문에 각각 abstract로 선언합니다.
    // 실행 로직을 외부에 노출시키지 않으며 
    // 가급적이면 DB에서 한건 이상의 데이터를 가져오는 동작은 해당 DB Loader 내에서 수행하도록 유도합니다.

    public abstract Coroutine LoadItemManager(GameDBBucket requestItemManager);
    public abstract Coroutine LoadSkillTreeManager(GameDBBucket requestSkillTreeManager);
    public abstract Coroutine LoadPostManager(GameDBBucket requestPostManager);
    public abstract Coroutine LoadCampManager(GameDBBucket requestCampManager);
    public abstract Coroutine LoadStageManager(GameDBBucket requestStageManager);
    public abstract Coroutine LoadMissionManager(GameDBBucket requestMissionManager);
    public abstract Coroutine LoadCharacterSkillManager(GameDBBucket requestCharacterSkillManager);
    public abstract Coroutine LoadCharacterManager(GameDBBucket requestCharacterManager);
    public abstract Coroutine LoadShopManager(GameDBBucket requestShopManager);
    public abstract Coroutine LoadArenaInstanceManager(GameDBBucket requestArenaInstanceManager);
    public abstract Coroutine LoadWorldBossInstance(GameDBBucket requestWorldBossInstanceManager);
    public abstract Coroutine LoadWorldBossInstanceInfoManager(GameDBBucket requestWorldBossInstanceInfoManager);
    public abstract Coroutine LoadEmergenceRaidInstance(GameDBBucket requestEmergenceRaid);
    public abstract Coroutine LoadOperateManager(GameDBBucket requestOperateManager);
    public abstract Coroutine LoadLoginRewardManager(GameDBBucket requestOperateManager);
    public abstract Coroutine LoadBoostManager(GameDBBucket requestBoostManager);
    public abstract Coroutine LoadDisposableManager(GameDBBucket requestDisposableManager);
    public abstract Coroutine LoadGameEventManager(GameDBBucket requestGameEventManager);
    /// <summary>
    /// A caller running inside its own coroutine can yield return any of these Coroutine values to
    /// wait until that load has finished.
    /// </summary>
    public abstract Coroutine LoadBillingManager(GameDBBucket requestBillingManager);

    /// <summary>
    /// Each iterator here matches a public Load method above by name and receives the same bucket.
    /// Because these iterators are protected, only a loader class can start them.
    /// </summary>
    protected abstract IEnumerator _LoadItemManager(GameDBBucket requestItemManager);
    protected abstract IEnumerator _LoadSkillTreeManager(GameDBBucket requestSkillTreeManager);
    protected abstract IEnumerator _LoadPostManager(GameDBBucket requestPostManager);
    protected abstract IEnumerator _LoadCampManager(GameDBBucket requestCampManager);
    protected abstract IEnumerator _LoadStageManager(GameDBBucket requestStageManager);
    protected abstract IEnumerator _LoadMissionManager(GameDBBucket requestMissionManager);
    protected abstract IEnumerator _LoadCharacterSkillManager(GameDBBucket requestCharacterSkillManager);
    protected abstract IEnumerator _LoadCharacterManager(GameDBBucket requestCharacterManager);
    protected abstract IEnumerator _LoadShopManager(GameDBBucket requestShopManager);
    protected abstract IEnumerator _LoadArenaInstanceManager(GameDBBucket requestArenaInstanceManager);
    protected abstract IEnumerator _LoadWorldBossInstance(GameDBBucket requestWorldBossInstanceManager);
    protected abstract IEnumerator _LoadWorldBossInstanceInfoManager(GameDBBucket requestWorldBossInstanceManager);
    protected abstract IEnumerator _LoadEmergenceRaidInstance(GameDBBucket requestEmergenceRaid);
    protected abstract IEnumerator _LoadOperateManager(GameDBBucket requestOperateManager);
    protected abstract IEnumerator _LoadLoginRewardManager(GameDBBucket requestLoginReward);
    protected abstract IEnumerator _LoadBoostManager(GameDBBucket requestBoostReward);
    protected abstract IEnumerator _LoadDisposableManager(GameDBBucket requestDisposable);
    protected abstract IEnumerator _LoadGameEventManager(GameDBBucket requestGameEvent);
    protected abstract IEnumerator _LoadBillingManager(GameDBBucket requestBillingInfo);
}
