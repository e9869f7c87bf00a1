/*
 * Loads a '%'-separated country currency table from a Resources text asset into a shared static
 * list, then converts amounts between any two entries through US dollars. Awake recreates the list
 * and fills it in file line order, so list indices match line positions, and GetCurrencies works
 * only after an instance has woken.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CountryAndCurrency : MonoBehaviour
{
	/// <summary>
	/// One parsed table row: the string fields keep the upper-cased text, and the two doubles hold
	/// the parsed rates used for conversion.
	/// </summary>
	public class CountryCurrency
	{
		public string CountryName;

		public string CurrencyName;

		public string CurrecnyCode;

		public string USDEquivalent;

		public string LCUSDEquivalent;

		public double usdToLocal;

		public double localToUSD;

		public CountryCurrency()
		{
		}

		public CountryCurrency(string _CountryName, string _CurrencyName, string _CurrecnyCode, string _USDEquivalent, string _LCUSDEquivalent)
		{
			this.CountryName = _CountryName;
			this.CurrencyName = _CurrencyName;
			this.CurrecnyCode = _CurrecnyCode;
			this.USDEquivalent = _USDEquivalent;
			this.LCUSDEquivalent = _LCUSDEquivalent;
			// Parsing happens here, so a row with a non-numeric rate throws while the table is
			// being read, and the lines after it are not loaded.
			this.usdToLocal = double.Parse(_USDEquivalent, System.Globalization.CultureInfo.InvariantCulture);
			this.localToUSD = double.Parse(_LCUSDEquivalent, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public static List<CountryAndCurrency.CountryCurrency> countrycurrency;

	public CountryAndCurrency()
	{
	}

	private void Awake()
	{
		CountryAndCurrency.countrycurrency = new List<CountryAndCurrency.CountryCurrency>();
		this.LoadTextAsset();
	}

	private void LoadTextAsset()
	{
		TextAsset textAsset = Resources.Load("TextFile/CountryCurrency") as TextAsset;
		if (textAsset != null)
		{
			this.ReadTextAsset(textAsset);
		}
		else
		{
			Debug.Log("File not Found");
		}
	}

	private void ReadTextAsset(TextAsset countrycurrencytxt)
	{
		string[] lines = countrycurrencytxt.text.Split(new char[]
		{
			'\n'
		});
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i];
			if (line == null)
			{
				break;
			}
			string[] fields = line.Split(new char[]
			{
				'%'
			});
			// Every line needs at least five '%'-separated fields or indexing throws, and that
			// includes an empty trailing line. double.Parse on the last two fields uses the
			// invariant culture, as the file writes its rates with a dot.
			CountryAndCurrency.CountryCurrency item = new CountryAndCurrency.CountryCurrency(fields[0].ToUpper(), fields[1].ToUpper(), fields[2].ToUpper(), fields[3].ToUpper(), fields[4].ToUpper());
			CountryAndCurrency.countrycurrency.Add(item);
		}
	}

	/// <summary>
	/// The indices are list positions, not currency codes. The amount goes to dollars with the
	/// source row's localToUSD, then out with the target row's usdToLocal; for example, 10 with
	/// localToUSD 0.5 gives 5, and with usdToLocal 2 gives 10.
	/// </summary>
	public static double GetCurrencies(double fromAmount, int fromCurrencyCode, int toCurrencyCode)
	{
		double usdAmount = fromAmount * CountryAndCurrency.countrycurrency.ElementAt(fromCurrencyCode).localToUSD;
		return usdAmount * CountryAndCurrency.countrycurrency.ElementAt(toCurrencyCode).usdToLocal;
	}
}
