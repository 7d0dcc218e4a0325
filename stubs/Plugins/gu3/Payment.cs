// Stand-in for the gu3 Payment SDK (store billing): no store is connected, so no product is bought and every purchase fails.
using UnityEngine;

namespace gu3.Payment
{
	public interface IPaymentListener
	{
		void OnUpdateProductDetails(ProductContainer products);
		void OnPurchaseFailed(string message);
		void OnPurchaseFinished(bool isSuccess);
	}

	public static class PaymentKit
	{
		public static IPaymentListener EventListener { get; set; }

		public static void InitAndroid(string publicKey)
		{
		}

		public static void RequestProductDetails(string[] productIds)
		{
			if (EventListener != null)
				EventListener.OnUpdateProductDetails(new ProductContainer());
		}

		public static void StartPayment(string productId)
		{
			if (EventListener == null)
				return;
			EventListener.OnPurchaseFailed("no store is connected");
			EventListener.OnPurchaseFinished(false);
		}

		public static void ResumePayment()
		{
		}
	}

	public class PaymentObserver : MonoBehaviour
	{
	}

	public class Product
	{
		public string id;
		public double price;
		public string currency;
		public string localizedPrice;
	}

	public class ProductContainer
	{
		public Product[] Contents = new Product[0];
	}

	public class Purchase
	{
		public string productId;
		public string orderId;
		public string data;
		public string androidSignature;
	}

	public class PurchaseMeta
	{
		public string iOSDeprecatedReceipt;
		public string iOSStoreReceipt;
	}

	public class PurchaseContainer
	{
		public PurchaseMeta Meta = new PurchaseMeta();
		public Purchase[] Contents = new Purchase[0];
	}
}
