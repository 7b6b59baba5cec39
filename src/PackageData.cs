/*
 * One shop package row: help item, gold and cash amounts, price, visibility and purchase limit.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PackageData {
	public ObscuredInt index;
	public int winditemvalue;
	public int zoomitemvalue;
	public int goldvalue;
	public int cashvalue;
	public int price;
	public string localPrice;
	public bool isShow;
	public ObscuredString itemId;
	public int purchasePossibleCount;
}
