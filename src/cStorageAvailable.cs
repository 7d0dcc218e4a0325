/*
 * Reports the free space, in whole megabytes, on the volume that holds the persistent data path by
 * querying Android's StatFs through a JNI object.
 */
using UnityEngine;

namespace Samurai
{
    public static class cStorageAvailable
    {
        public static long GetMB()
        {
            AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", cAssetBundle.persistentDataPath);
            int AvailableBlocks = statFs.Call<int>("getAvailableBlocks");
            int BlockSize = statFs.Call<int>("getBlockSize");
            // Widening to long before multiplying keeps large volumes from overflowing int.
            long availableBytes = (long)AvailableBlocks * (long)BlockSize;
            return availableBytes / (1024 * 1024);
        }
    }
}
