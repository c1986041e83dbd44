/*
 * Serializable record holding one store product's identity, reward, price, order and icon.
 */
using UnityEngine;
using System;

[Serializable]
public class IAPProduct {
	public string Id;

	public string Name;
	public int Reward;

	public float Price;
	public int Order;

	public string Icon;

	public IAPProduct () {
	}
}
