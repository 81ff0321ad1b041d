// Stand-in for Unity IAP's product types (UnityEngine.Purchasing): the products the game registers, with the store's listing and the receipt of a paid purchase.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }

		internal ProductDefinition(string id, string storeSpecificId)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }

		internal ProductMetadata(decimal price, string priceString, string currency, string title)
		{
			localizedPrice = price;
			localizedPriceString = priceString;
			isoCurrencyCode = currency;
			localizedTitle = title;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true in this stub; Unity IAP sets it from the store's answer.
		/// </summary>
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }

		public bool hasReceipt
		{
			get { return !string.IsNullOrEmpty(receipt); }
		}

		internal ProductType type;

		internal Product(ProductDefinition definition, ProductType type, ProductMetadata metadata)
		{
			this.definition = definition;
			this.type = type;
			this.metadata = metadata;
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }

		internal ProductCollection(Product[] products)
		{
			all = products;
		}

		public Product WithID(string id)
		{
			foreach (Product product in all)
			{
				if (product.definition.id == id)
				{
					return product;
				}
			}
			return null;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public enum PurchaseProcessingResult
	{
		/// <summary>
		/// Unity IAP also has Pending, which this stub leaves out.
		/// </summary>
		Complete
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
		ProductUnavailable
	}

	public enum InitializationFailureReason
	{
		NoProductsAvailable
	}
}
