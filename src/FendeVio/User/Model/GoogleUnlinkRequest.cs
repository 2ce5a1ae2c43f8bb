/*
 * Unlink payload: device and account ids plus the Google id.
 */
namespace FendeVio.User.Model
{
    [System.Serializable]
    public class GoogleUnlinkRequest : Request
    {
        public string googleId;
    }
}
