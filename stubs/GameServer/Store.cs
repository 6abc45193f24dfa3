// Stand-in for the game's store server: diamond balance, store lists, payment methods, money
// purchases (credited only when the billing side reports one paid: the billing stand-ins never do
// unless a test says so), card packs, the limited offer, the VIP lounge and payback, the Ayam bank.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class WebApi
    {
        // Products sold for money: code -> (key, name, IDR price). Card packs 235..238 are the keys
        // the lobby's card-pack icon knows.
        static readonly (string code, int key, string name, long price)[] money = new[] {
            ("dia_1", 101, "10 diamonds", 15000L), ("dia_2", 102, "20 diamonds", 30000L), ("dia_3", 103, "30 diamonds", 45000L), ("dia_4", 104, "40 diamonds", 60000L),
            ("cardpack_1", 235, "Standard Card Pack", 0L), ("cardpack_2", 236, "Animal Card Pack", 15000L), ("cardpack_3", 237, "Myth Card Pack", 15000L),
            ("cardpack_4", 238, "Fantasy Card Pack", 15000L), ("offer_1", 300, "Limited Offer", 30000L), ("ayam_bank_1", 900, "Ayam Bank", 15000L) };
        const long OfferCoins = 500000, OfferBonus = 100000, PackBonus = 50000, AyamMax = 1000000, PaybackMax = 100000;

        void AddStore()
        {
            actions["getDiaAmount"] = (r, p) => new JObject(new JProperty("totDia", p.Diamonds));
            actions["getStoreInformation"] = (r, p) => Shape("GetStoreInfoData", new JObject(
                new JProperty("items", new JArray(Enumerable.Range(1, 4).Select(i => { var o = Item("dia_", i, i * 10L, "IDR", i * 15000L); o["vipPoint"] = i * 15; return o; }))),
                new JProperty("InHandMoney", p.Coins), new JProperty("coinShop", new JObject(new JProperty("openYN", "Y"), new JProperty("openMessage", ""))),
                new JProperty("vip", new JObject(new JProperty("grade", p.VipGrade), new JProperty("title", VipTitle(p.VipGrade)), new JProperty("max", VipNext(p)), new JProperty("point", p.VipPoint))),
                new JProperty("ayam", Ayam(p))));
            // The store's own diamond products may be paid through the carriers too; the rest go to the app store.
            actions["getPayMethodList"] = (r, p) =>
            {
                var m = money.FirstOrDefault(x => x.key == Int(r, 0, "productKey"));
                if (m.code == null) return Err("E301", "No such item.", "Barang tidak ada.", "没有此商品。");
                JObject Way(string name, string value) => new JObject(new JProperty(name, value), new JProperty("priceCurrency", "IDR"), new JProperty("priceSale", m.price),
                    new JProperty("itemCode", m.code), new JProperty("sale", new JObject(new JProperty("status", "N"))), new JProperty("pgURL", "http://127.0.0.1:" + host.HttpPort + "/pay/" + m.code));
                bool carriers = m.code.StartsWith("dia_");
                return new JObject(new JProperty("organic", Way("store", "android")),
                    new JProperty("ximpay", carriers ? new JArray(Way("opCode", "TSEL")) : new JArray()),
                    new JProperty("weltanix", carriers ? new JArray(Way("pg", "GudangVoucher")) : new JArray()));
            };
            // The carriers' order is prepared; their libraries are absent here, so none pays it.
            actions["Ready4XimPay"] = (r, p) => new JObject(new JProperty("itemId", Str(r, 1, "itemCode")), new JProperty("partnerId", "standin"),
                new JProperty("cbParam", p.Id + ":" + Str(r, 1, "itemCode")), new JProperty("secretKey", ""));
            actions["Ready4WeltaNix"] = (r, p) => new JObject(new JProperty("methodName", "PaymentWeltanix"), new JProperty("paramValue", Str(r, 1, "itemCode")),
                new JProperty("appParam", p.Id.ToString()), new JProperty("cpSEQ", "0"), new JProperty("appSEQ", "0"), new JProperty("country", "ID"));
            actions["GooglePaymentRequest"] = Paid;
            actions["GetUserCardPack"] = (r, p) => Shape("GetUserCardPackData", new JObject(new JProperty("Total", 4),
                new JProperty("Data", new JArray(money.Where(m => m.code.StartsWith("cardpack_")).Select(m => Shape("CardPackData", new JObject(
                    new JProperty("productKey", m.key), new JProperty("productCode", m.code), new JProperty("productName", m.name), new JProperty("specialOffer", "N"),
                    new JProperty("priceCurrency", "IDR"), new JProperty("priceSale", m.price), new JProperty("rewardCoinValue", 0), new JProperty("rewardCoinBonus", PackBonus),
                    new JProperty("IsUsed", p.ActiveCardPack == m.key || (p.ActiveCardPack == 0 && m.key == 235) ? 1 : 0), new JProperty("SecondsLeft", PackLeft(p, m.key)))))))));
            actions["ActivateCardPack"] = (r, p) =>
            {
                int key = Int(r, 0, "ProductKey");
                if (key != 235 && PackLeft(p, key) <= 0) return Err("E301", "You do not own this card pack.", "Anda tidak memiliki paket kartu ini.", "你没有此卡包。");
                p.ActiveCardPack = key == 235 ? 0 : key;
                return Shape("ActivateCardPackData", new JObject(new JProperty("ProductKey", p.ActiveCardPack), new JProperty("TimeLeft", PackLeft(p, key))));
            };
            actions["getLimitedOfferInfo"] = (r, p) => p.OfferBought ? new JObject(new JProperty("productKey", -1)) : Shape("GetLimitedOfferInfoData", new JObject(
                new JProperty("productKey", 300), new JProperty("productCode", "offer_1"), new JProperty("productTypeCode", "PROT0020"), new JProperty("tagCode", "TAGC0020"),
                new JProperty("title", "Limited Offer"), new JProperty("productName", "Limited Offer"), new JProperty("leftSec", 3600L),
                new JProperty("price", new JObject(new JProperty("currency", "IDR"), new JProperty("org", 30000), new JProperty("sale", 30000))),
                new JProperty("reward", new JArray(new JObject(new JProperty("type", "COIN"), new JProperty("value", OfferCoins), new JProperty("bonus", (int)OfferBonus), new JProperty("id", 1)))),
                new JProperty("sale", new JObject(new JProperty("status", "N"), new JProperty("store", ""), new JProperty("reward", new JObject(new JProperty("type", "COIN"), new JProperty("value", 0)))))));
            actions["GetVipLounge"] = (r, p) => Shape("GetVipLoungeData", new JObject(
                new JProperty("user", new JObject(
                    new JProperty("vip", new JObject(new JProperty("grade", p.VipGrade), new JProperty("title", VipTitle(p.VipGrade)),
                        new JProperty("nextGradeTitle", VipTitle(Math.Min(50, p.VipGrade + 10))), new JProperty("max", VipNext(p)), new JProperty("point", p.VipPoint))),
                    new JProperty("recommendProduct", new JObject(new JProperty("productCode", "dia_4"), new JProperty("productKey", 104), new JProperty("productName", "40 diamonds"))),
                    new JProperty("payBack", new JObject(new JProperty("canTake", p.VipGrade > 0 && p.Payback > 0 ? 1 : 0), new JProperty("max", PaybackMax),
                        new JProperty("balance", p.Payback), new JProperty("leftSec", 0))))),
                new JProperty("vipGradeInfo", new JArray(Enumerable.Range(1, 5).Select(g => new JObject(new JProperty("grade", g * 10), new JProperty("title", VipTitle(g * 10)),
                    new JProperty("displayMark", 1), new JProperty("expBonus", g * 5), new JProperty("privateRoom", g >= 2 ? 1 : 0), new JProperty("wellcomeBackBonus", g * 10000),
                    new JProperty("buyCoinAddBonus", g * 5), new JProperty("freeCoinAddBonus", g * 5), new JProperty("maxVipPayBack", PaybackMax), new JProperty("vipCS", g >= 3 ? 1 : 0)))))));
            actions["ReceiveVipPayBackInfo"] = (r, p) =>
            {
                if (p.VipGrade == 0 || p.Payback == 0) return Err("E301", "There is no payback to receive.", "Tidak ada payback untuk diterima.", "没有可领取的返利。");
                long got = p.Payback; p.Coins += got; p.Payback = 0;
                return new JObject(new JProperty("payBack", new JObject(new JProperty("canTake", 0), new JProperty("max", PaybackMax), new JProperty("payBackBalance", got))));
            };
            // The lobby's notices tell of a new VIP grade once.
            var events = actions["GetSpecialEventNumbers"];
            actions["GetSpecialEventNumbers"] = (r, p) =>
            {
                var o = (JObject)events(r, p);
                if (p.VipGrade > p.VipShown) { o["popup"]["vip"] = "Y"; p.VipShown = p.VipGrade; }
                return o;
            };
            actions["GetAyamBankStatus"] = (r, p) => Shape("GetAyamBankStatusData", AyamStatus(p));
            actions["ResetAyamBank"] = (r, p) =>
            {
                if (p.AyamGrade == 0) return Err("E301", "The Ayam bank is at its first level.", "Bank Ayam ada di level pertama.", "小鸡银行已是第一级。");
                p.AyamGrade--;
                return new JObject();
            };
        }

        // VIP grade n (10, 20, .. 50) takes 10·n² points (n = grade / 10): 10, 40, 90, 160, 250.
        public static long VipNext(Player p) { long n = Math.Min(5, p.VipGrade / 10 + 1); return 10 * n * n; }

        public static string VipTitle(int grade) => new[] { "", "Bronze", "Silver", "Gold", "Platinum", "Diamond" }[grade / 10];

        static long PackLeft(Player p, int key) =>
            Math.Max(0L, (long)((p.CardPacks.Where(c => c.ProductKey == key).Select(c => c.Expires).DefaultIfEmpty(DateTime.UtcNow).Max() - DateTime.UtcNow).TotalSeconds));

        static JObject Ayam(Player p) => new JObject(new JProperty("aevent", "N"), new JProperty("canReset", p.AyamGrade > 0 ? "Y" : "N"),
            new JProperty("isFull", p.AyamBalance >= AyamMax ? "Y" : "N"), new JProperty("max", AyamMax), new JProperty("balance", p.AyamBalance));

        static JObject AyamStatus(Player p) => new JObject(new JProperty("PlayerID", p.Id), new JProperty("AyamGrade", p.AyamGrade),
            new JProperty("Minimum", 10000L), new JProperty("Maximum", AyamMax), new JProperty("PriceCurrency", "IDR"), new JProperty("Price", 15000.0 * (p.AyamGrade + 1)),
            new JProperty("StoreCode", "ayam_bank_1"), new JProperty("productName", "Ayam Bank"), new JProperty("ProductKey", 900), new JProperty("AyamBalance", p.AyamBalance),
            new JProperty("EventStatus", 0), new JProperty("EventBonusMultiplier", 1), new JProperty("EventTimeleft", 0), new JProperty("CanReset", p.AyamGrade > 0 ? 1 : 0),
            new JProperty("AfterBalance", (int)p.AyamBalance), new JProperty("AfterPrice", 15000 * Math.Max(1, p.AyamGrade)));

        /// <summary>
        /// A Google purchase: credited when billing gave it an order id (only a paid purchase has
        /// one), each order once.
        /// </summary>
        JObject Paid(JObject r, Player p)
        {
            string order = Str(r, 0, "orderId");
            var m = money.FirstOrDefault(x => x.code == Str(r, 1, "SKU"));
            if (string.IsNullOrEmpty(order) || m.code == null || !p.Orders.Add(order)) return Unpaid(r, p);
            long gain = 0;
            if (m.code.StartsWith("dia_")) p.Diamonds += (m.key - 100) * 10L;
            else if (m.code.StartsWith("cardpack_")) { p.CardPacks.Add(new CardPack { ProductKey = m.key, Expires = DateTime.UtcNow.AddDays(30) }); gain = PackBonus; }
            else if (m.code == "offer_1") { p.OfferBought = true; gain = OfferCoins + OfferBonus; }
            else { gain = p.AyamBalance; p.AyamBalance = 0; p.AyamGrade = Math.Min(4, p.AyamGrade + 1); }
            p.Coins += gain;
            p.VipPoint += m.price / 1000;
            while (p.VipGrade < 50 && p.VipPoint >= VipNext(p)) p.VipGrade += 10;
            p.Payback = Math.Min(PaybackMax, p.Payback + m.price / 10);
            var o = Ok(p);
            o.Merge(AyamStatus(p));
            o["GainCoin"] = gain;
            return o;
        }
    }
}
