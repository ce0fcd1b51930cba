// Stand-in of the game server: store calls (no payment is ever verified) and credit spending of the shop.
using System;

namespace AtoServer
{
	public partial class GameServer
	{
		const int CashPerCredit = 100, MaxExchangeCredit = 100;

		void AddShop()
		{
			On("in_app/get_cash_credit", (a, u) => J((int)Math.Min(u.Cash, int.MaxValue), u.Credit, u.ExchangedCredit, CashPerCredit, MaxExchangeCredit,
				0, u.InAppSum, u.Value, "get_cash_credit_ok"));
			On("in_app/exchange_credit", (a, u) => {
				int use = I(a[0]);
				if (use <= 0 || use % 2 != 0 || use > MaxExchangeCredit - u.ExchangedCredit || use > u.Credit) return "cannot_exchange";
				u.Credit -= use; u.ExchangedCredit += use;
				u.Cash += use * CashPerCredit; u.Value += use * CashPerCredit;
				return "exchange_ok";
			});
			// [item, U] without password; the reply is not read.
			Open("in_app/save_try_to_buy", a => "save_try_to_buy_ok");
			Open("in_app/save_try_to_buy_android", a => "save_try_to_buy_ok");
			On("in_app/verify_receipt_android", (a, u) => "not_verified");
			On("airport/buy_promotion_card", (a, u) => {
				int count = I(a[0]);
				if (count <= 0 || u.PromotionCard + count > 4) return "too_many_cards";
				if (u.Credit < 10 * count) return "lack_of_credit";
				u.PromotionCard += count; u.Credit -= 10 * count;
				return "buy_promotion_card_ok";
			});
		}
	}
}
