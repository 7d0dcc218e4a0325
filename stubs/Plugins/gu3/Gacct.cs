// Stand-in for the gu3 gacct SDK (age registration, charge limits and purchase verification): no account service is reached, so every request is answered with an error.
using gu3.Payment;

namespace gu3.gacct
{
	public interface IGacctListener
	{
		void OnAgeResponse(AgeResponse response);
		void OnChargeLimitResponse(ChargeLimitResponse response);
		void OnVerifyResponse(VerifyResponse response);
	}

	public static class Client
	{
		const int UnavailableStatus = 503;
		const string UnavailableReason = "no account service is reached";

		public static IGacctListener Listener { get; set; }

		public static void SetUserAgent(string userAgent)
		{
		}

		public static void SendAge(string url, string accessToken, int year, int month, int day)
		{
			if (Listener == null)
				return;
			AgeResponse response = new AgeResponse();
			response.Meta.error = Unavailable();
			Listener.OnAgeResponse(response);
		}

		public static void SendChargeLimit(string url, string accessToken, string currency, double[] prices)
		{
			if (Listener == null)
				return;
			ChargeLimitResponse response = new ChargeLimitResponse();
			response.Meta.error = Unavailable();
			Listener.OnChargeLimitResponse(response);
		}

		public static void SendVerify(string url, string accessToken, PurchaseContainer purchases, Product[] products)
		{
			if (Listener == null)
				return;
			VerifyResponse response = new VerifyResponse();
			response.Meta.error = Unavailable();
			Listener.OnVerifyResponse(response);
		}

		static MetaError Unavailable()
		{
			MetaError error = new MetaError();
			error.isError = true;
			error.statusCode = UnavailableStatus;
			error.reasons = UnavailableReason;
			return error;
		}
	}

	public class MetaError
	{
		public bool isError;
		public int statusCode;
		public string reasons;
	}

	public class Age
	{
		public string reserved;
	}

	public class MetaAge
	{
		public MetaError error = new MetaError();
	}

	public class AgeResponse
	{
		public MetaAge Meta = new MetaAge();
		public Age[] Contents = new Age[0];
	}

	public class ChargeLimit
	{
		public bool active;
		public double price;
		public string reserved;
	}

	public class MetaChargeLimit
	{
		public MetaError error = new MetaError();
		public int age;
	}

	public class ChargeLimitResponse
	{
		public MetaChargeLimit Meta = new MetaChargeLimit();
		public ChargeLimit[] Contents = new ChargeLimit[0];
	}

	public class Verify
	{
		public string productId;
		public string orderId;
	}

	public class MetaVerify
	{
		public MetaError error = new MetaError();
		public int CurrentFreeCoin;
		public int CurrentPaidCoin;
		public int AdditionalFreeCoin;
		public int AdditionalPaidCoin;
	}

	public class VerifyResponse
	{
		public MetaVerify Meta = new MetaVerify();
		public Verify[] Contents = new Verify[0];
	}
}
