// Stand-in for ServiceStack.Redis (not served by any registry here): the members the project
// calls, handing on to StackExchange.Redis against a real redis-server.
namespace ServiceStack.Redis
{
    using System;
    using System.Linq;
    using System.Net.Security;
    using StackExchange.Redis;

    public static class RedisConfig
    {
        public static RemoteCertificateValidationCallback CertificateValidationCallback;
    }

    public class RedisNativeClient : IDisposable
    {
        private readonly ConnectionMultiplexer Connection;
        private readonly IDatabase Db;

        // host or host:port, as ServiceStack takes it; the port defaults to 6379
        public RedisNativeClient(string host)
        {
            var options = ConfigurationOptions.Parse(host.Contains(":") ? host : host + ":6379");
            options.CertificateValidation += RedisConfig.CertificateValidationCallback;
            Connection = ConnectionMultiplexer.Connect(options);
            Db = Connection.GetDatabase();
        }

        public byte[] HGet(string hashId, byte[] key)
        {
            return Db.HashGet(hashId, key);
        }

        // field, value, field, value, ...
        public byte[][] HGetAll(string hashId)
        {
            return Db.HashGetAll(hashId).SelectMany(e => new[] { (byte[])e.Name, (byte[])e.Value }).ToArray();
        }

        public long HSet(string hashId, byte[] key, byte[] value)
        {
            return Db.HashSet(hashId, key, value) ? 1 : 0;
        }

        public bool Ping()
        {
            Db.Ping();
            return true;
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }
}
