namespace SignalClasses
{
    using System;
    using System.Collections.Generic;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Threading;
   

    using fastJSON;

    using ServiceStack.Redis;

    // ------------------------------------------------------------------------
    public class WebDetailsPool : Dictionary <int, WebDetails>
    {
        private String RedisServer;
        private TimeSpan Expiration;

        public EventHandler OnLoadAllFinished;

        public delegate void delLoadFinished(WebDetails LoadedItem);

        public delLoadFinished OnLoadFinished;

        public WebDetailsPool(String iRedisServer, TimeSpan iExpiration)
        {
            Expiration = iExpiration;
            RedisServer = iRedisServer;
            ServiceStack.Redis.RedisConfig.CertificateValidationCallback +=
                (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;
        }

        public WebDetails Find(int SignalIndex, bool TryToCreate = false, bool CheckExpiration = true)
        {
            // Load, LoadAsync and LoadAll change the pool from other threads, so every use of it
            // takes the pool's lock.
            lock (this)
            {
                if (ContainsKey(SignalIndex))
                {
                    if (CheckExpiration && (DateTime.UtcNow-this[SignalIndex].Updated > Expiration))
                    {
                        return null;
                    }

                    return this[SignalIndex];
                }
                else
                {
                    if (TryToCreate)
                    {
                        var WD = new WebDetailsRedis(RedisServer);
                        var Success = WD.TryParse(SignalIndex);
                        if (Success)
                        {
                            Add(SignalIndex, WD);
                            return WD;
                        }
                    }
                }
            }

            return null;
        }

        public WebDetails Load(int SignalIndex)
        {
            try
            {
                using (var Client = new RedisNativeClient(RedisServer))
                {
                    var Data = Client.HGet(
                        "SignalData",
                        Encoding.Unicode.GetBytes(SignalIndex.ToString()));
                    var S = Encoding.Unicode.GetString(Data);
                    try
                    {
                        var D = JSON.Instance.ToObject(S);
                        lock (this)
                        {
                            if (ContainsKey(SignalIndex))
                            {
                                this[SignalIndex] = (WebDetails)D;
                            }
                            else
                            {
                                Add(SignalIndex, (WebDetails)D);
                            }
                        }

                        return (WebDetails)D;
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        public void LoadAsync(int SignalIndex)
        {
            var X = new Thread(
                () =>
                {
                    var res = Load(SignalIndex);
                    if (OnLoadFinished != null)
                    {
                        OnLoadFinished(res);
                    }
                });

            X.IsBackground = true;
            X.Start();
        }

        public void LoadAll()
        {
            var SignalRank = 0;
            var curval = 0;
            try
            {
                using (var Client = new RedisNativeClient(RedisServer))
                {
                    var Data = Client.HGetAll(
                        "SignalData");

                    for (var i = 0; i < Data.Length; i++)
                    {
                        var S = Encoding.Unicode.GetString(Data[i]);


                        if (Int32.TryParse(S, out curval))
                        {
                            SignalRank = curval;
                        }
                        else
                        {
                            if (SignalRank > 0)
                            {
                                try
                                {
                                    var D = JSON.Instance.ToObject(S);
                                    lock (this) this[SignalRank] = (WebDetails)D;
                                    SignalRank = 0;
                                }
                                catch
                                {
                                    
                                }
                                
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void LoadAllAsync()
        {
            var X = new Thread(
                () =>
                {
                    LoadAll();
                    if (OnLoadAllFinished != null)
                    {
                        OnLoadAllFinished(this, EventArgs.Empty);
                    }
                });

            X.IsBackground = true;
            X.Start();
        }

        public bool Ping
        {
            get
            {
                try
                {
                    using (var Client = new RedisNativeClient(RedisServer))
                    {
                        return Client.Ping();
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
