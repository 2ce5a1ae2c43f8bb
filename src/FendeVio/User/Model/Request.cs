namespace FendeVio.User.Model
{
    public class Request
    {
        public string deviceId;
        public string userId;
    }
}
