/*
 * Serializable base payload holding a device id and an account id.
 */
namespace FendeVio.User.Model
{
    [System.Serializable]
    public class Request
    {
        public string deviceId;
        public string userId;
    }
}
