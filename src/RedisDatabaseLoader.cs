/// <summary>
/// Redis-backed loader whose three queries each look up the matching bucket on the
/// GameDatabaseManager singleton and delegate to it, returning null when no bucket is registered
/// for the requested type.
/// </summary>
public class RedisDatabaseLoader : RDBDatebaseLoader
{
    public RedisDatabaseLoader()
        : base()
    { }

    public override eRealDBLoaderType TYPE
    { get { return eRealDBLoaderType.TYPE_REDIS; } }

    public override GameDBBucket GetManager(int dbIndex, eInstanceManagerType managerType, string userUUID, eRedisStoreType storeType = eRedisStoreType.String)
    {
        var bucket = BaseManager<GameDatabaseManager>.Instance.GetManagerBucket(managerType);
        if (bucket == null) { return null; }
        // A manager is keyed by the user alone, so the second key is passed as an empty string.
        return bucket.Get(dbIndex, userUUID, string.Empty, storeType, eGameDBQueryDirection.Get);
    }

    public override GameDBBucket GetData(int dbIndex, eDataBucketType bucketType, string strUUID, string userUUID, eRedisStoreType storeType = eRedisStoreType.String)
    {
        var bucket = BaseManager<GameDatabaseManager>.Instance.GetDataBucket(bucketType);
        if (bucket == null) { return null; }
        return bucket.Get(dbIndex, strUUID, userUUID, storeType, eGameDBQueryDirection.Get);
    }

    public override GameDBBucket GetDataAll(int dbIndex, eDataBucketType bucketType, string key = "", string userUUID = "", eRedisStoreType storeType = eRedisStoreType.String)
    {
        var bucket = BaseManager<GameDatabaseManager>.Instance.GetDataBucket(bucketType);
        if (bucket == null) { return null; }
        // GetAll takes the store type before the keys, unlike Get, and is given the GetAll
        // direction.
        return bucket.GetAll(dbIndex, storeType, key, userUUID, eGameDBQueryDirection.GetAll);
    }
}
