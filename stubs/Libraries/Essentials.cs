// Stand-in for Xamarin.Essentials (its netstandard build throws for these members). Not the real
// library: MainThread hands to Xamarin.Forms' main thread, SecureStorage keeps its values in a JSON
// file in the personal folder (not encrypted).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread => !Device.IsInvokeRequired;

        public static void BeginInvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(action);
    }

    public static class Platform
    {
        /// <summary>
        /// Does nothing in this stub, whereas Xamarin.Essentials' Init keeps hold of the given
        /// activity for its later calls.
        /// </summary>
        public static void Init(object activity, object bundle) { }

        // Android's Permission[] passes as an Array.
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults) { }
    }

    public static class SecureStorage
    {
        static string mFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "securestorage.json");
        static readonly DataContractJsonSerializer mSerializer = new DataContractJsonSerializer(typeof(Dictionary<string, string>), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(mFile))
                return new Dictionary<string, string>();
            using (var oStream = File.OpenRead(mFile))
                return (Dictionary<string, string>)mSerializer.ReadObject(oStream);
        }

        public static Task<string> GetAsync(string key)
        {
            lock (mSerializer)
                return Task.FromResult(Read().TryGetValue(key, out var sValue) ? sValue : null);
        }

        public static Task SetAsync(string key, string value)
        {
            lock (mSerializer)
            {
                var dValues = Read();
                // A null value is stored here, whereas Xamarin.Essentials' SetAsync throws
                // ArgumentNullException for one.
                dValues[key] = value;
                using (var oStream = File.Create(mFile))
                    mSerializer.WriteObject(oStream, dValues);
            }
            return Task.CompletedTask;
        }
    }
}
