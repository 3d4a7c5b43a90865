// Stand-in for the game's server: the purchase shop's endpoints (the store's stone products, their check before a
// purchase, the payment order carrying the store's receipt; the item packs bought with stones; the user's birthday,
// through the producer's api/user route), answered with the client's own response classes from the user state and
// data/server.json ("products", "packageProducts", "iapMaintenance"). Plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace GameServer
{
    /// <summary>A package product bought: which one and when.</summary>
    sealed class PackagePurchase { public int Id; public long At; }

    /// <summary>
    /// Stand-in of the store's signing of a purchase: the store signs each purchase's data with its key
    /// (SHA1withRSA, base64) and the game server checks the signature before it pays anything out. The key
    /// lives in this process only; nothing but a test's own call signs a purchase.
    /// </summary>
    public static class PlayStore
    {
        static readonly RSA key = RSA.Create(2048);

        public static string Sign(string purchaseJson) =>
            Convert.ToBase64String(key.SignData(Encoding.UTF8.GetBytes(purchaseJson), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));

        internal static bool Verify(string purchaseJson, string signature)
        {
            try
            {
                return key.VerifyData(Encoding.UTF8.GetBytes(purchaseJson ?? ""), Convert.FromBase64String(signature ?? ""), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            }
            catch (FormatException) { return false; }
        }
    }

    sealed partial class Api
    {
        /// <summary>The store's purchase data inside a receipt.</summary>
        [Serializable]
        sealed class StorePurchase { public string orderId = "", packageName = "", productId = "", purchaseToken = ""; public long purchaseTime; public int purchaseState = -1; }

        const int ProductStatusMaxAmount = 2, ProductStatusOverPaidLimit = 4;
        const int PackageUnavailable = 212202;

        partial void RoutePurchase()
        {
            Route("GET", "api/iap/googleplay_products", c => StoreProducts(c));
            Route("GET", "api/iap/googleplay_products/validate", c => ValidateProduct(c.User, c.Read<HpRequestProductValidation>()));
            Route("POST", "api/iap/googleplay_payment_orders", c => PaymentOrder(c.User, c.Read<HpRequestPaymentGooglePlay>()));
            Route("GET", "api/package_products", c => PackageProducts(c.User));
            Route("POST", "api/user/package_products/purchase", c => PurchasePackage(c.User, c.Read<HpRequestPurchasePackageProducts>()));
        }

        List<HpResponsePurchaseProductsContainer> StoreRows()
        {
            var r = new HpResponsePurchaseProducts();
            JsonUtility.FromJsonOverwrite("{\"products\":" + store.Settings.GetProperty("products").GetRawText() + "}", r);
            return r.products;
        }

        // Each product as this user may buy it: its purchases taken from its limit (none left: the most bought),
        // a product whose stones would take the paid stones held past their limit refused as such.
        HpResponsePurchaseProductsContainer StoreProduct(User u, HpResponsePurchaseProductsContainer p)
        {
            p.remainPurchasingCount -= u.StoreProductsBought.GetValueOrDefault(p.productId);
            if (p.remainPurchasingCount <= 0) { p.remainPurchasingCount = 0; p.status = ProductStatusMaxAmount; }
            else if (u.PaidStone + p.quantity > PossessionLimit("Point", (int)HpDef.ePOINT.STONE_PAID)) p.status = ProductStatusOverPaidLimit;
            return p;
        }

        // While the shop is under maintenance only a call that asks to skip it gets the list (the boot and My Page do).
        object StoreProducts(Call c)
        {
            bool skip = JsonDocument.Parse(c.Json).RootElement is var req && req.ValueKind == JsonValueKind.Object
                && req.TryGetProperty("skip_iap_maintenance", out var s) && s.ValueKind == JsonValueKind.True;
            if (!skip && store.Settings.TryGetProperty("iapMaintenance", out var m) && m.GetProperty("on").GetBoolean())
                return Answer.Error(503, HpAPIManager.c_ERROR_ACTION_IAP_MAINTENANCE, m.GetProperty("message").GetString());
            return new HpResponsePurchaseProducts { serverTime = Now, products = StoreRows().Select(p => StoreProduct(c.User, p)).ToList() };
        }

        object ProductRefusal(User u, string productId)
        {
            var p = StoreRows().FirstOrDefault(x => x.productId == productId);
            if (p == null || p.status == 1) return Answer.Error(404, HpAPIManager.c_ERROR_ACTION_FORCE_RELOAD_SCREEN, "This product is no longer on sale.");
            p = StoreProduct(u, p);
            if (p.status == ProductStatusMaxAmount) return Answer.Error(400, HpAPIManager.c_ERROR_ACTION_FORCE_RELOAD_SCREEN, "This product can't be bought any more.");
            if (p.status == ProductStatusOverPaidLimit) return Answer.Error(400, HpAPIManager.c_ERROR_ACTION_FORCE_RELOAD_SCREEN, "You would hold more paid stones than allowed.");
            return null;
        }

        // Before the store is asked: a sale that has ended is no longer bought.
        object ValidateProduct(User u, HpRequestProductValidation r)
        {
            var p = StoreRows().FirstOrDefault(x => x.productId == r.productId);
            if (p != null && p.priceBeforeDiscount != 0 && p.endAt != 0 && p.endAt <= Now)
                return Answer.Error(400, HpAPIManager.c_ERROR_ACTION_FORCE_RELOAD_SCREEN, "This sale has ended.");
            return ProductRefusal(u, r.productId) ?? new HpResponseNull();
        }

        // The receipt is paid out only when the store's signature of its purchase data holds, the purchase is
        // completed, its order was never paid out before and the product may still be bought; the stones given
        // are the product's own, not the count the client sends.
        object PaymentOrder(User u, HpRequestPaymentGooglePlay r)
        {
            if (!PlayStore.Verify(r.receipt, r.signature))
                return Answer.Error(400, HpAPIManager.c_ERROR_ACTION_CANCEL, "The store's receipt could not be verified.");
            var purchase = new StorePurchase();
            try { JsonUtility.FromJsonOverwrite(r.receipt, purchase); }
            catch (Exception) { return Answer.Error(400, HpAPIManager.c_ERROR_ACTION_CANCEL, "The store's receipt could not be read."); }
            if (purchase.purchaseState != 0 || purchase.orderId.Length == 0)
                return Answer.Error(400, HpAPIManager.c_ERROR_ACTION_CANCEL, "The purchase is not completed.");
            if (store.State.Users.Any(x => x.RedeemedOrders.Contains(purchase.orderId)))
                return Answer.Error(400, HpAPIManager.c_ERROR_ACTION_CANCEL, "This purchase was already paid out.");
            if (ProductRefusal(u, purchase.productId) is Answer refusal) return refusal;
            var product = StoreRows().First(x => x.productId == purchase.productId);
            u.PaidStone += product.quantity;
            u.StoreProductsBought[product.productId] = u.StoreProductsBought.GetValueOrDefault(product.productId) + 1;
            u.RedeemedOrders.Add(purchase.orderId);
            return new HpResponseBase { serverTime = Now };
        }

        List<HpResponsePackageProduct> PackageRows()
        {
            var r = new HpResponsePackageProducts();
            JsonUtility.FromJsonOverwrite("{\"packageProducts\":" + store.Settings.GetProperty("packageProducts").GetRawText() + "}", r);
            return r.packageProducts;
        }

        int PackagesBought(User u, int id, long since = 0) => u.PackagePurchases.Count(p => p.Id == id && p.At >= since);

        HpResponsePackageProducts PackageProducts(User u) => new HpResponsePackageProducts
        {
            serverTime = Now,
            packageProducts = PackageRows().Where(p => p.endAt == 0 || p.endAt > Now).OrderBy(p => p.priority).Select(p =>
            {
                p.purchasableCount = p.isInfinite ? 0 : Math.Max(0, p.purchaseLimitCount - PackagesBought(u, p.id));
                return p;
            }).ToList(),
        };

        // The pack's price is taken (paid stones only for a paid-only pack, else free stones first) and its items
        // sent to the present box; a pack that has ended or sold out, or too few stones, refuse it.
        object PurchasePackage(User u, HpRequestPurchasePackageProducts r)
        {
            var pack = PackageRows().FirstOrDefault(p => p.id == r.packageProductId);
            if (pack == null || (pack.endAt != 0 && pack.endAt <= Now))
                return Answer.Error(400, HpAPIManager.c_ERROR_ACTION_CANCEL, "This item pack is no longer on sale.", PackageUnavailable);
            if (!pack.isInfinite && PackagesBought(u, pack.id) >= pack.purchaseLimitCount)
                return Answer.Error(400, HpAPIManager.c_ERROR_ACTION_CANCEL, "This item pack is sold out.", PackageUnavailable);
            bool paidOnly = pack.currencyId == (int)HpDef.ePOINT.STONE_PAID;
            if ((paidOnly ? u.PaidStone : u.FreeStone + u.PaidStone) < pack.price)
                return Answer.Error(400, HpAPIManager.c_ERROR_ACTION_CANCEL, "Not enough stones.");
            int free = paidOnly ? 0 : Math.Min(u.FreeStone, pack.price);
            u.FreeStone -= free;
            u.PaidStone -= pack.price - free;
            foreach (var i in pack.itemSet.items) GivePresent(u, i.itemType, i.itemId, i.quantity, "From the item pack " + pack.name + ".", i.endAt);
            u.PackagePurchases.Add(new PackagePurchase { Id = pack.id, At = Now });
            long today = Now - Now % 86400;
            return new HpResponsePurchasePackageProducts
            {
                id = (ulong)u.Id * 1000000UL + (ulong)pack.id, userId = u.Id, packageProductId = pack.id,
                totalCount = PackagesBought(u, pack.id), dailyCount = PackagesBought(u, pack.id, today),
            };
        }

        // api/user (PUT, routed with the producer's profile): a request carrying the birthday the shop asks for (unix
        // time) keeps it; any other is the profile's (null here).
        static object UpdateBirthday(Call c)
        {
            var u = c.User;
            var json = JsonDocument.Parse(c.Json).RootElement;
            if (json.ValueKind != JsonValueKind.Object || !json.TryGetProperty("birthday", out var b) || !b.TryGetInt64(out long birthday)) return null;
            u.Birthday = birthday;
            return new HpResponseUpdateUserInfo { id = (int)u.Id, name = u.Name, comment = u.Comment, level = u.Level, exp = u.Exp, lastLoginedAt = u.LastLoginAt };
        }
    }
}
