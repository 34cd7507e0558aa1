// Stand-in for the OpenIAB in-app billing plug-in (namespace OnePF), as OpenIABSetup uses it:
// keeps the options and SKU mappings it is given; talks to no store and grants no purchase.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING
    }

    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT
    }

    public class Options
    {
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
        public bool checkInventory = true;
        public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        public SearchStrategy storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIAB
    {
        // What the game handed over, readable by a test.
        public static Options options;
        // sku_map[store name][in-game SKU] = store's own SKU.
        public static readonly Dictionary<string, Dictionary<string, string>> sku_map = new Dictionary<string, Dictionary<string, string>>();

        public static void mapSku(string sku, string store_name, string store_sku)
        {
            Dictionary<string, string> store_skus;
            if (!sku_map.TryGetValue(store_name, out store_skus))
            {
                store_skus = new Dictionary<string, string>();
                sku_map[store_name] = store_skus;
            }
            store_skus[sku] = store_sku;
        }

        public static void init(Options init_options)
        {
            options = init_options;
        }
    }
}
