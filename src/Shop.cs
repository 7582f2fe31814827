/// <summary>
/// The merchant: sells one of each item and buys at SellK of the price.
/// </summary>
public class Shop {
	public static Shop Self = new Shop();

	public float SellK = 0.3f;

	public Inventory GetInventory() {
		Inventory inventory = new Inventory();
		foreach (ItemTemplate template in VirtualItemDB.GetItems()) {
			if (template.ItemID >= 0) {
				inventory.Items.Add(new Item(template));
			}
		}
		return inventory;
	}
}
