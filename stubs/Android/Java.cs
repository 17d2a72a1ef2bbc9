// Stand-in for Mono.Android's Java.Lang and Java.IO bindings (only what the Android head calls); not the real thing.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool disposing) { }
    }

    public sealed class Runtime : Object
    {
        public static Runtime GetRuntime() => new Runtime();
        public long MaxMemory() => GC.GetTotalMemory(false) * 4;
        public long FreeMemory() => GC.GetTotalMemory(false) * 3;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = path; }
        public string AbsolutePath { get; }
    }
}
