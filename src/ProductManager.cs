/*
 * Loads product data from two text resources into static lists on Awake, for other scripts to read
 * by index: ProductList comes from GoodsPrices and ProductNameList from GoodsName. A missing
 * resource is only logged and leaves its list empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProductManager : MonoBehaviour
{
    public static List<Product> ProductList;//All Products which are in the Game for Placing Order
    public static List<string> ProductNameList;//All Meanings Existing in the Game.

    private void Awake()
    {
        FillList();
    }

    void FillList()
    {
        ProductList = new List<Product>();
        ProductNameList = new List<string>();
        LoadTextAsset();
    }

    void LoadTextAsset()
    {
        TextAsset productstxt = (TextAsset)Resources.Load("TextFile/GoodsPrices");
        if (productstxt != null)
        {
            ReadTextAsset(productstxt);
        }
        else
        {
            Debug.Log("File not Found");
        }

        TextAsset productsNametxt = (TextAsset)Resources.Load("TextFile/GoodsName");
        if (productsNametxt != null)
        {
            ReadNamesTextAsset(productsNametxt);
        }
        else
        {
            Debug.Log("File not Found");
        }
    }

    /// <summary>
    /// Each line must hold exactly three '%'-separated fields: name, integer price and company.
    /// Other lines are skipped, and index counts only kept lines, so it equals the product's
    /// position in ProductList. A price that fails to parse ends the read, and the products added
    /// so far are kept.
    /// </summary>
    void ReadTextAsset(TextAsset producttxt)
    {
        try
        {
            string[] lines = producttxt.text.Split('\n');
            int numberOfLines = 0;
            foreach (string line in lines)
            {
                if (line == null)
                    return;
                string[] splitItems = line.Split('%');
                if (splitItems.Length == 3)
                {
                    Product tempproduct = new Product(splitItems[0].ToUpper(), Convert.ToInt32(splitItems[1]), splitItems[2]);
                    tempproduct.index = numberOfLines++;
                    ProductList.Add(tempproduct);
                }
            }
		} catch (Exception e) {
			Debug.Log ("Exception reading products : " + e.Message);
		}

    }

    void ReadNamesTextAsset(TextAsset producttxt)
    {
        try
        {
            string[] lines = producttxt.text.Split('\n');
            foreach (string line in lines)
            {
                if (line == null)
                    return;

                // Every dash gets a line break after it, so a name with one dash is stored as two
                // lines.
                ProductNameList.Add(line.Replace("-", "-\n"));

            }
		} catch (Exception e) {
			Debug.Log ("Exception reading products : " + e.Message);
		}
    }


    public class Product
    {
        public string ProductName, CompanyName;
        public int ProductPrice, index;
		  
        public Product(string _ProductName, int _ProductPrice, string _companyName)
        {
            ProductName = _ProductName;
            ProductPrice = _ProductPrice;
            CompanyName = _companyName;
        }
        public Product()
        {

        }

    }


}
