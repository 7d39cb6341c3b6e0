// Stand-in for the Android host: Google Play services (GCM and instance ids). Messages and token
// refreshes come from the host (AndroidHost.DeliverPush / RefreshToken).
using System;
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Gcm
{
	public class GcmListenerService : Service
	{
		public virtual void OnMessageReceived(string from, Bundle data) { }
	}

	public class GoogleCloudMessaging : Java.Lang.Object
	{
		public const string InstanceIdScope = "GCM";
	}
}

namespace Android.Gms.Gcm.Iid
{
	public class InstanceIDListenerService : Service
	{
		public virtual void OnTokenRefresh() { }
	}

	/// <summary>Tokens are made from the device id, the sender and how often the host refreshed them.</summary>
	public class InstanceID : Java.Lang.Object
	{
		public static InstanceID GetInstance(Context context) => new();
		public string GetToken(string authorizedEntity, string scope) => GetToken(authorizedEntity, scope, null);
		public string GetToken(string authorizedEntity, string scope, Bundle extras) =>
			"standin:" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes($"{AndroidHost.AndroidId}|{authorizedEntity}|{AndroidHost.TokenGeneration}")))[..40].ToLowerInvariant();
	}
}

// Named in usings only.
namespace Android.Gms.Common { internal class Placeholder { } }
namespace Android.Gms.Maps { internal class Placeholder { } }
namespace Android.Gms.Maps.Model { internal class Placeholder { } }
