// Stand-in for the SDKBOX in-app purchase plug-in (namespace Sdkbox): a store that starts initialized with its
// product list, answers purchases unpaid and restores nothing, unless a test sets answerPaid / owned.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sdkbox
{
    public class Product
    {
        public string name;
        public string price;
    }

    public class IAP : MonoBehaviour
    {
        // The plug-in's inspector events; the scene wires them to IAPManager's listener methods.
        public Action<bool> onInitialized;
        public Action<Product> onSuccess;
        public Action<Product, string> onFailure;
        public Action<Product> onCanceled;
        public Action<Product> onRestored;
        public Action<Product[]> onProductRequestSuccess;
        public Action<string> onProductRequestFailure;
        public Action<string> onRestoreComplete;

        // Only a test's own call sets these.
        public static bool answerPaid;
        public static List<string> owned = new List<string>();

        static readonly string[,] catalog = { { "gift_package", "$3.99" }, { "Car1", "$0.99" },
            { "Car2", "$1.99" }, { "Car3", "$4.99" } };

        void Start()
        {
            Debug.Log("Store: initialized");
            if (onInitialized != null)
            {
                onInitialized(true);
            }
            getProducts();
        }

        public void getProducts()
        {
            Product[] products = new Product[catalog.GetLength(0)];
            for (int i = 0; i < products.Length; i++)
            {
                products[i] = new Product { name = catalog[i, 0], price = catalog[i, 1] };
            }
            Debug.Log("Store: product list sent (" + products.Length + " products)");
            if (onProductRequestSuccess != null)
            {
                onProductRequestSuccess(products);
            }
        }

        public void refresh()
        {
            getProducts();
        }

        public void purchase(string name)
        {
            Product p = Find(name);
            if (answerPaid)
            {
                Debug.Log("Store: purchase " + name + " paid");
                if (onSuccess != null)
                {
                    onSuccess(p);
                }
            }
            else
            {
                Debug.Log("Store: purchase " + name + " failed: payment not made (store stand-in)");
                if (onFailure != null)
                {
                    onFailure(p, "payment not made (store stand-in)");
                }
            }
        }

        public void restore()
        {
            List<string> names = owned == null ? new List<string>() : new List<string>(owned);
            foreach (string name in names)
            {
                Debug.Log("Store: restored " + name);
                if (onRestored != null)
                {
                    onRestored(Find(name));
                }
            }
            string message = names.Count > 0 ? "restored " + names.Count : "no purchases";
            Debug.Log("Store: restore complete: " + message);
            if (onRestoreComplete != null)
            {
                onRestoreComplete(message);
            }
        }

        static Product Find(string name)
        {
            for (int i = 0; i < catalog.GetLength(0); i++)
            {
                if (catalog[i, 0] == name)
                {
                    return new Product { name = catalog[i, 0], price = catalog[i, 1] };
                }
            }
            return new Product { name = name, price = "" };
        }
    }
}
