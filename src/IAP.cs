using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases: the store knows every product of G.purchases, and a purchase it reports paid
/// grants the keys or coins that the Purchase names.
/// </summary>
public class IAP : Entity, IStoreListener {
	public static IAP instance;

	private IStoreController controller;

	public override void Awake() {
		base.Awake();
		instance = this;
	}

	/// <summary>
	/// Once is enough; later calls find the store ready.
	/// </summary>
	public void InitializePurchasing() {
		if (controller != null) return;
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (G.Purchase p in G.purchases) {
			builder.AddProduct(p.id, ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	public void BuyProductID(string productId) {
		if (controller == null) {
			print("BuyProductID: store not initialized");
			return;
		}
		Product product = controller.products.WithID(productId);
		if (product != null && product.availableToPurchase) {
			controller.InitiatePurchase(product);
		}
	}

	public void OnInitialized(IStoreController _controller, IExtensionProvider extensions) {
		controller = _controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		print("IAP init failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		foreach (G.Purchase p in G.purchases) {
			if (p.id == e.purchasedProduct.definition.id) {
				string[] parts = p.name.Split(' ');
				if (parts[1] == "keys") {
					Puzzle.instance.GiveKeys(int.Parse(parts[0]), true, true);
				}
				else {
					Puzzle.instance.GiveCoins(int.Parse(parts[0]), true, true);
				}
				EPAudio.instance.Play(EPAudio.instance.inappPurchase);
			}
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
		print("purchase failed: " + product.definition.id + " " + reason);
	}
}
