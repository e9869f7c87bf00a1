/*
 * Builds a card of the given type with a random price and container count, and stores their
 * product as totalAmount.
 */
using System;

public class DummyCard
{
	public CardIntance.CardType type;

	public double price;

	public int container;

	public double totalAmount;

	public string name;

	public bool action;

	public DummyCard(CardIntance.CardType t, bool action)
	{
		this.type = t;
		this.name = t.ToString();
		this.price = (double)UnityEngine.Random.Range(10000, 99999);
		// Range(1, 1000) yields 1 to 999, so the modulo gives 0 to 5 and the count is 1 to 6; for
		// example, 3 containers at 20000 total 60000.
		this.container = UnityEngine.Random.Range(1, 1000) % 6 + 1;
		this.totalAmount = (double)this.container * this.price;
		this.action = action;
	}
}
