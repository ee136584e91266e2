/*
 * Reads the semicolon-separated rows of a signal's history file into TradeInfo records. It tells
 * trades from balance changes and works out each trade's result in points from its open and close
 * prices. It also defines the options by which a selection of those trades is described: a date
 * range or a number of last trades, plus the symbols and directions to keep.
 */
namespace SignalClasses
{
    using System;
    using System.Globalization;

    public enum TradeInfoType
    {
        Trade,
        BalanceChange
    }

    // ------------------------------------------------------------------------------
    // One row of a signal's history file:
    // Time;Type;Volume;Symbol;Price;S/L;T/P;Time;Price;Commission;Swap;Profit;Comment
    public class TradeInfo
    {
        public TradeInfoType TradeType;
        public DateTime? DateEntry;
        public DateTime? DateExit;
        public String Type = "";
        public double Lots;
        public String Symbol;
        public double PL;
        public double Swap;
        public double Commission;
        public double PLPoints;
        public String Comment = "";

        public TimeSpan Diff
        {
            // Throws InvalidOperationException when either date is null; rows from Parse always
            // have both.
            get { return DateExit.Value - DateEntry.Value; }
        }

        // Returns null for the header or any line that cannot be read.
        public static TradeInfo Parse(String line)
        {
            var F = (line ?? "").Split(';');
            // A line with fewer than 12 fields gives null. The header has enough fields, so it is
            // refused further down, when "Time" fails the date parse.
            if (F.Length < 12)
            {
                return null;
            }

            try
            {
                var T = new TradeInfo();
                T.DateEntry = ParseDate(F[0]);
                T.Type = F[1].Trim();
                T.PL = ParseDouble(F[11]);
                T.Comment = F.Length > 12 ? F[12].Trim() : "";
                // A balance row keeps only its date, profit and comment, and its exit equals its
                // entry, so Diff is zero.
                if (T.Type.Equals("Balance", StringComparison.OrdinalIgnoreCase))
                {
                    T.TradeType = TradeInfoType.BalanceChange;
                    T.DateExit = T.DateEntry;
                    return T;
                }

                T.TradeType = TradeInfoType.Trade;
                T.Lots = ParseDouble(F[2]);
                T.Symbol = F[3].Trim();
                T.DateExit = ParseDate(F[7]);
                T.Commission = ParseDouble(F[9]);
                T.Swap = ParseDouble(F[10]);

                // A point is one unit of the last decimal of the open price.
                var Open = F[4].Trim();
                // Digits counts the decimals as written: "1.23450" gives 5, and "105" gives 0.
                var Digits = Open.Contains(".") ? Open.Length - Open.IndexOf('.') - 1 : 0;
                var Move = ParseDouble(F[8]) - ParseDouble(Open);
                // Sells gain when the price falls, so the sign is turned. For example, a sell
                // opened at 1.2345 and closed at 1.2300 moves -0.0045; turned, that is 0.0045, and
                // times 10^4 it gives 45 points.
                if (T.Type.StartsWith("sell", StringComparison.OrdinalIgnoreCase))
                {
                    Move = -Move;
                }

                // Math.Round takes a midpoint to the even number and drops the floating-point
                // error left by the subtraction.
                T.PLPoints = Math.Round(Move * Math.Pow(10, Digits));
                return T;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static DateTime ParseDate(String s)
        {
            return DateTime.ParseExact(s.Trim(), "yyyy.MM.dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static double ParseDouble(String s)
        {
            // Spaces are dropped, so "1 234.50" reads as 1234.5, and an empty field reads as 0.
            s = s.Replace(" ", "");
            return s.Length == 0 ? 0 : Double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    public enum TradeHistoryAxisType
    {
        Trades,
        Date
    }

    public enum TradeRangeType
    {
        DateRange,
        TradeAmount
    }

    // A symbol of interest, with the trade directions to keep.
    public class TradeRangeSymbol
    {
        public String Symbol;
        public bool Buy;
        public bool Sell;
    }

    // ------------------------------------------------------------------------------
    public class TradeRangeSelection
    {
        public TradeRangeType Type;
        public DateTime FromDate = DateTime.MinValue;
        public DateTime UntilDate = DateTime.MaxValue;
        public int TradeCount;
        // null keeps every symbol
        public System.Collections.Generic.List<TradeRangeSymbol> Symbols;
        public String SelectedButton = "";
        public String Description = "";
    }
}
