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
        // The plug-in's inspector events that it raises; the scene wires them to IAPManager's listener methods.
        public Action<bool> onInitialized;
        public Action<Product> onSuccess;
        public Action<Product, string> onFailure;
        public Action<Product> onRestored;
        public Action<Product[]> onProductRequestSuccess;
        public Action<string> onRestoreComplete;

        // Only a test's own call sets these.
        public static bool answerPaid;
        public static List<string> owned = new List<string>();

        static readonly Product[] catalog =
        {
            new Product { name = "gift_package", price = "$3.99" },
            new Product { name = "Car1", price = "$0.99" },
            new Product { name = "Car2", price = "$1.99" },
            new Product { name = "Car3", price = "$4.99" }
        };

        void Start()
        {
            Debug.Log("Store: initialized");
            onInitialized(true);
            getProducts();
        }

        public void getProducts()
        {
            Debug.Log("Store: product list sent (" + catalog.Length + " products)");
            onProductRequestSuccess(catalog);
        }

        public void refresh()
        {
            getProducts();
        }

        public void purchase(string name)
        {
            Product p = Array.Find(catalog, c => c.name == name);
            if (answerPaid)
            {
                Debug.Log("Store: purchase " + name + " paid");
                onSuccess(p);
            }
            else
            {
                Debug.Log("Store: purchase " + name + " failed: payment not made (store stand-in)");
                onFailure(p, "payment not made (store stand-in)");
            }
        }

        public void restore()
        {
            foreach (string name in owned)
            {
                Debug.Log("Store: restored " + name);
                onRestored(Array.Find(catalog, c => c.name == name));
            }
            string message = owned.Count > 0 ? "restored " + owned.Count : "no purchases";
            Debug.Log("Store: restore complete: " + message);
            onRestoreComplete(message);
        }
    }
}
