/*
 * Loads application settings once from a JSON text asset named "Settings" in Resources and exposes
 * them through read-only properties on a lazily created singleton. The private constructor parses
 * the asset with MiniJSON and hands each key to a cCast helper together with a setter lambda, so a
 * field changes only when that helper invokes the lambda. If the asset cannot be loaded, every
 * field keeps its initializer default. Values are fixed after construction because no property has
 * a setter.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai
{
    public class cSettings
    {
        public static readonly uint[] CrcKeys = new uint[] {
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000,
			0x00000000
		};

        static cSettings g_instance;

        /// <summary>
        /// The first call builds the instance and reads the asset; every later call returns that
        /// same object without reloading.
        /// </summary>
        public static cSettings GetInstance() {

            if ( g_instance == null ) {
                g_instance = new cSettings();
            }
            return g_instance;
        }

        private cSettings() {
            // Resources.Load returns null when no asset of that name and type exists, which skips
            // all parsing below.
            TextAsset asset = Resources.Load<TextAsset>("Settings");
            if ( asset != null ) {
                string txt = asset.text;
                // The cast assumes the top-level JSON value is an object, which MiniJSON yields as
                // Dictionary<string, object>; a JSON array or scalar at the root throws
                // InvalidCastException here.
                var dict = (Dictionary<string, object>)MiniJSON.Json.Deserialize( txt );
                // Each line pairs one JSON key with a typed cast, and the lambda is the only path
                // by which the matching field is written.
                cCast.Cast<string>( dict, "coinserver_api", (val)=>{ m_coinserver_api = val; } );
                cCast.Cast<string>( dict, "android_paymentKey", (val)=>{ m_android_paymentKey = val; } );
                cCast.Cast<string>( dict, "growthBeat_applicationId", (val)=>{ m_growthBeat_applicationId = val; } );
                cCast.Cast<string>( dict, "growthBeat_sdkKey", (val)=>{ m_growthBeat_sdkKey = val; } );
                cCast.Cast<string>( dict, "growthBeat_credentialKey", (val)=>{ m_growthBeat_credentialKey = val; } );
                // This entry is read as an int, unlike the string-typed identifiers around it.
                cCast.Cast<int>( dict, "growthPush_applicationId", (val)=>{ m_growthPush_applicationId = val; } );
                cCast.Cast<string>( dict, "growthPush_secret", (val)=>{ m_growthPush_secret = val; } );
                // The enum value is parsed through CastEnum rather than Cast, so the JSON value is
                // turned into a member of the push environment enum.
                cCast.CastEnum<GrowthPush.Environment>( dict, "growthPush_environment", (val)=>{ m_growthPush_environment = val; } );
                cCast.Cast<bool>( dict, "growthPush_debug", (val)=>{ m_growthPush_debug = val; } );
                cCast.Cast<string>( dict, "growthPush_androidSenderId", (val)=>{ m_growthPush_androidSenderId = val; } );
                cCast.Cast<string>( dict, "metaps_applicationIdIOS", (val)=>{ m_metaps_applicationIdIOS = val; } );
                cCast.Cast<string>( dict, "metaps_applicationIdAndroid", (val)=>{ m_metaps_applicationIdAndroid = val; } );
            }
        }
        /// <summary>
        /// C# runs field initializers before the constructor body, so these defaults are already
        /// set when the JSON callbacks overwrite them, and they stay in place for any key that is
        /// not applied.
        /// </summary>
        private string m_coinserver_api = string.Empty;
        private string m_android_paymentKey = string.Empty;
        private string m_growthBeat_applicationId = string.Empty;
        private string m_growthBeat_sdkKey = string.Empty;
        private string m_growthBeat_credentialKey = string.Empty;
        private int m_growthPush_applicationId = 0;
        private string m_growthPush_secret = string.Empty;
        /// <summary>
        /// Unless the settings asset overrides them, the push environment defaults to Development
        /// and debug defaults to true.
        /// </summary>
        private GrowthPush.Environment m_growthPush_environment = GrowthPush.Environment.Development;
        private bool m_growthPush_debug = true;
        private string m_growthPush_androidSenderId = string.Empty;
        private string m_metaps_applicationIdIOS = string.Empty;
        private string m_metaps_applicationIdAndroid = string.Empty;

        public string coinserver_api
        {
            get{ return m_coinserver_api;}
        }
        public string android_paymentKey
        {
            get{ return m_android_paymentKey;}
        }

        public string growthBeat_applicationId
        {
            get{ return m_growthBeat_applicationId;}
        }

        public string growthBeat_sdkKey
        {
            get{ return m_growthBeat_sdkKey;}
        }

        public string growthBeat_credentialKey
        {
            get{ return m_growthBeat_credentialKey;}
        }

        public int growthPush_applicationId
        {
            get{ return m_growthPush_applicationId;}
        }

        public string growthPush_secret
        {
            get{ return m_growthPush_secret;}
        }

        public GrowthPush.Environment growthPush_environment
        {
            get{ return m_growthPush_environment;}
        }

        public bool growthPush_debug
        {
            get{ return m_growthPush_debug;}
        }

        public string growthPush_androidSenderId
        {
            get{ return m_growthPush_androidSenderId;}
        }

        public string metaps_applicationIdIOS
        {
            get{ return m_metaps_applicationIdIOS;}
        }
        public string metaps_applicationIdAndroid
        {
            get{ return m_metaps_applicationIdAndroid;}
        }
    }
}
