/*
 * App ids, service URLs and Google web client id that every user call reads.
 */
namespace FendeVio.User.Model
{
    public class Configuration
    {
        public string appId;
        public string appCode;
        public string uploadApiUrl;
        public string userApiUrl;
        public string shareWebUrl;
        public string webClientId;
        public bool useLocalToken = true;
    }
}
