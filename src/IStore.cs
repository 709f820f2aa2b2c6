/*
 * Item packs are bought in dollars or voices or given as presents, and a present can suppress the
 * purchase event. Lock events, a Purchased event carrying pack, result and currency, buy checks
 * and purchase restore complete it.
 */
using System;
using System.Collections.Generic;

public interface IStore
{
	event Action Locked;
	event Action UnLocked;
	event Action<ItemPack, PurchaseResult, Currency> Purchased;

	bool IsLocked { get; }

	bool IsFirstBuy { get; }

	List<ItemPack> ItemPacks { get; }

	void BuyInDollars(ItemPack pack);

	void BuyInVoices(ItemPack pack);

	void MakePresent(ItemPack pack, bool suppressPurchaseEvent = false);


	bool CanBeBoughtByDollars(ItemPack pack);

	bool CanBeBoughtByVoices(ItemPack pack);

	bool CanBeProcessed(ItemPack pack);

	string LocalizedPrice(ItemPack pack);


	bool CanPurchasesBeRestored();

	void RestorePurchases();
}
