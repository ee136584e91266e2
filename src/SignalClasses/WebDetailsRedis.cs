namespace SignalClasses
{
    using System;
    using System.Text;

    using fastJSON;

    using ServiceStack.Redis;

    // ------------------------------------------------------------------------------
    // WebDetails that, once read, are kept in the Redis hash "SignalData" under the
    // signal index, where WebDetailsPool.Load and LoadAll read them back.
    public class WebDetailsRedis : WebDetails
    {
        private String RedisServer;

        public WebDetailsRedis(String iRedisServer)
        {
            RedisServer = iRedisServer;
        }

        public override bool TryParse(int SignalIdx)
        {
            if (!base.TryParse(SignalIdx))
            {
                return false;
            }

            try
            {
                using (var Client = new RedisNativeClient(RedisServer))
                {
                    Client.HSet(
                        "SignalData",
                        Encoding.Unicode.GetBytes(SignalIndex.ToString()),
                        Encoding.Unicode.GetBytes(JSON.Instance.ToJSON(this)));
                }
            }
            catch (Exception)
            {
            }

            return true;
        }
    }
}
