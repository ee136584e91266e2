/*
 * Caches WebDetails records by signal index in memory, backed by a Redis hash named SignalData
 * whose field names and values are UTF-16 strings, the values holding JSON. Load fetches one
 * record and LoadAll fetches the whole hash; each adds or replaces pool entries under the pool's
 * lock. Their Async forms run on background threads and report through OnLoadFinished or
 * OnLoadAllFinished on that worker thread. Find reads the cache, treats entries older than
 * Expiration as absent, and can build a missing entry through WebDetailsRedis. Redis and JSON
 * failures are swallowed and show up only as null results or missing entries.
 */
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

        /// <summary>
        /// Adds a handler to the process-wide Redis certificate setting on every construction; the
        /// handler accepts a server certificate only when there are no SSL policy errors.
        /// </summary>
        public WebDetailsPool(String iRedisServer, TimeSpan iExpiration)
        {
            Expiration = iExpiration;
            RedisServer = iRedisServer;
            ServiceStack.Redis.RedisConfig.CertificateValidationCallback +=
                (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Returns null for an entry older than Expiration, without removing or refreshing it.
        /// Example: with an Expiration of one hour and Updated 90 minutes ago, the result is null.
        /// With TryToCreate, a missing index is built through WebDetailsRedis.TryParse and cached
        /// only on success.
        /// </summary>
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

        /// <summary>
        /// Opens a fresh connection on every call. A missing field, a connection failure or JSON
        /// that does not convert to WebDetails all end in null, and the pool then keeps whatever
        /// entry it already had.
        /// </summary>
        public WebDetails Load(int SignalIndex)
        {
            try
            {
                using (var Client = new RedisNativeClient(RedisServer))
                {
                    // The field name is the decimal index encoded as UTF-16, the same way LoadAll
                    // decodes fields.
                    var Data = Client.HGet(
                        "SignalData",
                        Encoding.Unicode.GetBytes(SignalIndex.ToString()));
                    var S = Encoding.Unicode.GetString(Data);
                    try
                    {
                        var D = (WebDetails)JSON.Instance.ToObject(S);
                        // Adds or replaces the entry, so a reload overwrites an expired one.
                        lock (this)
                        {
                            if (ContainsKey(SignalIndex))
                            {
                                this[SignalIndex] = D;
                            }
                            else
                            {
                                Add(SignalIndex, D);
                            }
                        }

                        return D;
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

        /// <summary>
        /// Calls OnLoadFinished on the worker thread and passes null when loading failed. The
        /// thread is a background thread, so it does not keep the process alive.
        /// </summary>
        public void LoadAsync(int SignalIndex)
        {
            var Worker = new Thread(
                () =>
                {
                    var res = Load(SignalIndex);
                    if (OnLoadFinished != null)
                    {
                        OnLoadFinished(res);
                    }
                });

            Worker.IsBackground = true;
            Worker.Start();
        }

        /// <summary>
        /// HGetAll returns fields and values in turn. A string that parses as an integer is taken
        /// as the next index. Any other string is deserialized and stored under the last index
        /// seen, which is then cleared so a value is never stored twice. Index 0 and values that
        /// fail to deserialize are skipped. An exception ends the loop but keeps the entries
        /// already stored.
        /// </summary>
        public void LoadAll()
        {
            var SignalIndex = 0;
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
                            SignalIndex = curval;
                        }
                        else
                        {
                            if (SignalIndex > 0)
                            {
                                try
                                {
                                    var D = (WebDetails)JSON.Instance.ToObject(S);
                                    lock (this) this[SignalIndex] = D;
                                    SignalIndex = 0;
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

        /// <summary>
        /// Raises OnLoadAllFinished on the worker thread with the pool as sender, even when LoadAll
        /// stopped early.
        /// </summary>
        public void LoadAllAsync()
        {
            var Worker = new Thread(
                () =>
                {
                    LoadAll();
                    if (OnLoadAllFinished != null)
                    {
                        OnLoadAllFinished(this, EventArgs.Empty);
                    }
                });

            Worker.IsBackground = true;
            Worker.Start();
        }

        /// <summary>
        /// True only when a fresh connection answers PING; any exception gives false.
        /// </summary>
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
