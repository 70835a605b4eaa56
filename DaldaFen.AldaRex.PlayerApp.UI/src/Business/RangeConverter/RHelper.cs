/*
 * Converts poker hand ranges between text descriptions such as "AA, KQs:0.5, [40]T9o+[/40]" and a
 * Range model whose 13×13 Pockets grid holds weighted Hand objects. ParseRangeTextDescription
 * removes whitespace, splits the text into tokens and clears every hand. It then sends each hand
 * token to ParseHand, ParsePocket, ParsePocketPlus or ParsePocketsRange, and those expand it into
 * concrete hands through GetPocketHands. Going the other way, GetRangeTextItems reduces the grid
 * to the fewest items it can find, using IsEnabled on each hand as scratch state.
 * BuildRangeTextDescription then joins those items into text in the colon or bracket weight style.
 * In the grid the diagonal holds pairs, cells with row < column hold suited pockets and cells with
 * row > column hold offsuit pockets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter
{
    /// <summary>
    /// Stateless helpers apart from the shared static regexes and suit list. Rank enum values are
    /// used as grid indices 0..12 throughout, and a lower index is treated as the higher end of
    /// every "+" and "-" run.
    /// </summary>
    public static class RHelper
    {
        /// <summary>
        /// Every SUIT value, in enum order. GetPocketHands builds its combinations from this list,
        /// so the number of hands per pocket depends on how many values the enum has.
        /// </summary>
        static List<SUIT> suits = Enum.GetValues(typeof(SUIT)).Cast<SUIT>().ToList();

        /// <summary>
        /// Put after each item in BuildRangeTextDescription. Its length is also used there to trim
        /// the last one from a bracket group.
        /// </summary>
        static string separator = ", ";
        static Range localRangeModel = new Range();

        /// <summary>
        /// Removes all whitespace, including the line breaks BuildRangeTextDescription can emit, so
        /// that output can be parsed again.
        /// </summary>
        static Regex regexWhitespace = new Regex(@"\s", RegexOptions.Compiled);
        /// <summary>
        /// Splits at commas and at zero-width positions: before a ":weight", after a "[...]" opener
        /// and before a "[/...]" closer. For example "[50]AA,KK[/50]" becomes "[50]", "AA", "KK",
        /// "[/50]". The caller drops the empty pieces this can produce, such as the one after a
        /// trailing comma.
        /// </summary>
        static Regex regexSplitBase = new Regex(@",|(?=:.+)|(?<=\[.+\])|(?=\[/.+\])", RegexOptions.Compiled);

        /// <summary>
        /// Exactly two rank+suit cards, e.g. "AsKd". IgnoreCase lets "askd" through, and ParseRank
        /// and ParseSuit accept both cases.
        /// </summary>
        static Regex regexHand = new Regex("^([AKQJT2-9]{1}[CSHD]{1}){2}$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Two ranks with an optional s/o suffix: "AK", "AKs", "QQ". A paired rank with a suffix
        /// such as "22s" still matches here and is rejected later by ParsePocket.
        /// </summary>
        static Regex regexPocket = new Regex("^[AKQJT2-9]{2}[SO]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Same as a pocket but ending in "+", e.g. "KK+", "A9s+", "A9+".
        /// </summary>
        static Regex regexPocketPlus = new Regex("^[AKQJT2-9]{2}[SO]?\\+$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Two pockets joined by "-", each with an optional suffix, e.g. "44-AA" or "QJs-QTs". Only
        /// total lengths 5 and 7 are accepted by ParsePocketsRange.
        /// </summary>
        static Regex regexPocketsRange = new Regex("^[AKQJT2-9]{2}[SO]?-[AKQJT2-9]{2}[SO]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// ":50", ":0.5" or ":.5". Signs, exponents and a trailing dot are not accepted.
        /// </summary>
        static Regex regexWeightColon = new Regex("^:((\\d+)|(\\d*\\.\\d+))$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Opening bracket weight "[50]" or "[0.5]". The number is taken from between the brackets.
        /// </summary>
        static Regex regexWeightBracketsStart = new Regex("^((\\[\\d+\\])|(\\[\\d*\\.\\d+\\]))$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Closing bracket "[/50]". Its value must equal the opening one after any percent
        /// conversion.
        /// </summary>
        static Regex regexWeightBracketsEnd = new Regex("^((\\[/\\d+\\])|(\\[/\\d*\\.\\d+\\]))$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        #region Parsing Objects
        //Parsing Single Objects
        public static RANK ParseRank(char text)
        {
            // Maps one rank character, upper or lower case for the face ranks, to its enum. Any
            // other character throws ArgumentException, which ParseRangeTextDescription rewraps
            // with the failing token.
            switch (text)
            {
                case '2':
                    return RANK.Rank2;
                case '3':
                    return RANK.Rank3;
                case '4':
                    return RANK.Rank4;
                case '5':
                    return RANK.Rank5;
                case '6':
                    return RANK.Rank6;
                case '7':
                    return RANK.Rank7;
                case '8':
                    return RANK.Rank8;
                case '9':
                    return RANK.Rank9;
                case 'T':
                case 't':
                    return RANK.RankTen;
                case 'J':
                case 'j':
                    return RANK.RankJack;
                case 'Q':
                case 'q':
                    return RANK.RankQueen;
                case 'K':
                case 'k':
                    return RANK.RankKing;
                case 'A':
                case 'a':
                    return RANK.RankAce;
                default:
                    throw new ArgumentException(nameof(text));
            }
        }

        /// <summary>
        /// Case-insensitive map of h/d/c/s to SUIT. GetSuitText is its inverse and always emits
        /// lower case.
        /// </summary>
        public static SUIT ParseSuit(char text)
        {
            switch (text)
            {
                case 'H':
                case 'h':
                    return SUIT.Hearts;
                case 'D':
                case 'd':
                    return SUIT.Diamonds;
                case 'C':
                case 'c':
                    return SUIT.Clubs;
                case 'S':
                case 's':
                    return SUIT.Spades;
                default:
                    throw new ArgumentException(nameof(text));
            }
        }

        /// <summary>
        /// Expects exactly "RsRs" (rank, suit, rank, suit), which regexHand has already checked.
        /// Characters 0 and 2 are ranks and 1 and 3 are suits. The cards keep the order given and
        /// are not normalised.
        /// </summary>
        public static Hand ParseHand(string text)
        {
            RANK rank1 = ParseRank(text[0]);
            RANK rank2 = ParseRank(text[2]);
            SUIT suit1 = ParseSuit(text[1]);
            SUIT suit2 = ParseSuit(text[3]);
            
            // Only the same card twice, e.g. "AsAs", is rejected. "AsAh" is a valid pair hand.
            if((rank1 == rank2) && (suit1 == suit2))
            {
                throw new ArgumentException(nameof(text));
            }
            
            Card card1 = new Card(rank1, suit1);        //As  //Hs
            Card card2 = new Card(rank2, suit2);        //Qs  //Jd

            return new Hand(new Card[] { card1, card2 });
        }

        /// <summary>
        /// Expands a pocket like "AK", "AKs" or "QQ" into all of its suit combinations. The
        /// characters may come in either order because the indices are sorted first.
        /// </summary>
        public static List<Hand> ParsePocket (string text)
        {
            int index1 = (int)ParseRank(text[0]);
            int index2 = (int)ParseRank(text[1]);
            
            // After this swap index1 is the smaller rank index, so "Q5" and "5Q" give the same
            // result.
            if(index1 > index2)
            {
                SwitchNumbers(ref index1, ref index2);  //Q5 = 5Q
            }

            // With no suffix: a pair gives the pair combinations, and unpaired ranks give suited
            // plus offsuit together. With four suits that is 4 + 12 = 16 hands.
            if(text.Length == 2)    //AA //JJ //KK //87
            {
                if(index1 == index2)
                {
                    return GetPocketHands(index1, index2, PocketSuit.PP);   //AA //JJ //KK
                }
                else
                {
                    // Suited combinations come first, followed by the offsuit ones.
                    List<Hand> sameSuitList = GetPocketHands(index1, index2, PocketSuit.Same); //Ah Kh; As Ks; Ac Kc; Ad Kd
                    sameSuitList.AddRange(GetPocketHands(index1, index2, PocketSuit.Other));    //Ah Kc; Ah Kd; Ac Kh; Ac Kd; Ad Kh; Ad Kc; Ah Ks; As Kh; ...

                    return sameSuitList;
                }
            }
            else if(text.Length == 3)   //KQS //KQo //22s //22o
            {
                // A suit suffix on a pair makes no sense, so "22s" and "22o" are rejected.
                if(index1 == index2)
                {
                    throw new ArgumentException(nameof(text)); //22s //22o
                }

                // The third character picks suited or offsuit. Any letter other than s/o throws in
                // ParsePocketSuit.
                return GetPocketHands(index1, index2, ParsePocketSuit(text[2]));
            }
            else
            {
                throw new ArgumentException(nameof(text));
            }
        }

        /// <summary>
        /// Expands "XX+" and "XYs+"/"XYo+"/"XY+" forms. A length of 3 means no suit suffix and 4
        /// means one. Anything else throws.
        /// </summary>
        public static List<Hand> ParsePocketPlus (string text)
        {
            if(text.Length == 3)
            {
                List<Hand> hands = new List<Hand>();
                
                int index1 = (int)ParseRank(text[0]);
                int index2 = (int)ParseRank(text[1]);

                if (index1 > index2)
                {
                    SwitchNumbers(ref index1, ref index2);  //Q5+ = 5Q+
                }

                // A pair plus covers every pair index from 0 up to and including this one. For
                // example, index 3 gives pairs 0, 1, 2 and 3, with the pair combinations of each.
                if (index1 == index2)  //pp+ 
                {
                    // The loop starts at index 0, so "+" always extends toward the lower indices.
                    // GetRangeTextItems relies on this when it emits "XX+" for a run starting at
                    // index 0.
                    for (int i = 0; i <= index1; i++)   //KK+ means AA+KK
                    {
                        hands.AddRange(GetPocketHands(i, i, PocketSuit.PP));
                    }
                }
                else
                {
                    // The smaller rank stays fixed and the kicker runs from the next index up to
                    // the given one. For indices 1 and 4, i = 2, 3, 4 gives three rank pairs, each
                    // with both suited and offsuit hands.
                    for (int i = index1 + 1; i <= index2; i++)
                    {
                        hands.AddRange(GetPocketHands(index1, i, PocketSuit.Same));
                        // For offsuit the larger index is passed first, matching the grid layout
                        // where row > column is offsuit.
                        hands.AddRange(GetPocketHands(i, index1, PocketSuit.Other));
                    }
                }

                return hands;
            }
            else if(text.Length == 4)
            {
                // Same as the length-3 case, but the suffix at text[2] limits the result to suited
                // or offsuit only.
                int index1 = (int)ParseRank(text[0]);
                int index2 = (int)ParseRank(text[1]);
                PocketSuit pocketSuit = ParsePocketSuit(text[2]);

                if (index1 > index2)    //7A+
                {
                    SwitchNumbers(ref index1, ref index2);
                }

                // A pair with a suffix and "+" (e.g. "AAs+") is rejected.
                if (index1 == index2)
                {
                    throw new ArgumentException(nameof(text));  //No AAx+ - throw exception
                }

                List<Hand> hands = new List<Hand>();

                // Same kicker walk as above: for fixed index 0 and text kicker index 3, i = 1, 2,
                // 3. Suited hands go in as (fixed, i) and offsuit as (i, fixed).
                for(int i = index1 + 1; i <= index2; i++)
                {
                    if(pocketSuit == PocketSuit.Same)
                    {
                        hands.AddRange(GetPocketHands(index1, i, pocketSuit));  //AJs; AQs
                    }
                    else if(pocketSuit == PocketSuit.Other)
                    {
                        hands.AddRange(GetPocketHands(i, index1, pocketSuit));
                    }
                }

                return hands;
            }
            else
            {
                throw new ArgumentException(nameof(text));
            }
        }

        /// <summary>
        /// Expands "-" ranges. Five characters mean either a pair range ("44-AA") or an unsuffixed
        /// run sharing a first rank ("KQ-KT"). Seven characters mean a suffixed run ("QJs-QTs").
        /// Both ends are inclusive.
        /// </summary>
        public static List<Hand> ParsePocketsRange (string text)
        {
            if(text.Length == 5)
            {
                int index1 = (int)ParseRank(text[0]);
                int index2 = (int)ParseRank(text[1]);
                int index3 = (int)ParseRank(text[3]);
                int index4 = (int)ParseRank(text[4]);
                
                // Both halves are pairs. Their order is normalised so that the loop runs upward
                // from the smaller index.
                if(index1 == index2 && index3 == index4)
                {
                    // Both index pairs are swapped so the halves stay consistent. Only index1 and
                    // index3 are read afterwards.
                    if(index1 > index3)
                    {
                        SwitchNumbers(ref index1, ref index3);
                        SwitchNumbers(ref index2, ref index4);
                    }

                    List<Hand> hands = new List<Hand>();

                    for(int i = index1; i <= index3; i++)   //44-AA -> AA KK QQ JJ TT 99 88 77 66 55 44
                    {
                        hands.AddRange(GetPocketHands(i, i, PocketSuit.PP));
                    }

                    return hands;
                }
                else if(index1 == index3)
                {
                    // The shared rank must be the first character of both halves, as index1 ==
                    // index3 checks above. "QK-TK" therefore falls to the throw even though it
                    // shares K.
                    if(index2 > index4)
                    {
                        SwitchNumbers(ref index2, ref index4);  //65-67 -> 65 66 67
                    }

                    List<Hand> hands = new List<Hand>();

                    // Inclusive walk over the kicker indices, adding suited and offsuit hands for
                    // each, as in ParsePocketPlus without a suffix.
                    for(int i = index2; i <= index4; i++)
                    {
                        hands.AddRange(GetPocketHands(index1, i, PocketSuit.Same));
                        hands.AddRange(GetPocketHands(i, index1, PocketSuit.Other));
                    }

                    return hands;
                }
                else
                {
                    throw new ArgumentException(nameof(text));
                }
            }
            else if(text.Length == 7)
            {
                // text[3] is the "-" separator, so the second half starts at index 4 and its
                // suffix is at text[6].
                int index1 = (int)ParseRank(text[0]);   //Q //7
                int index2 = (int)ParseRank(text[1]);   //7 //7
                int index3 = (int)ParseRank(text[4]);   //Q //3
                int index4 = (int)ParseRank(text[5]);   //3 //3

                PocketSuit pocketSuit1 = ParsePocketSuit(text[2]);
                PocketSuit pocketSuit2 = ParsePocketSuit(text[6]);
                
                // Both halves must carry the same suffix and start with the same rank character.
                // This is checked on the raw characters, before any swapping.
                if (pocketSuit1 != pocketSuit2 || index1 != index3)
                {
                    throw new ArgumentException(nameof(text));
                }

                // The three swaps order each half and then the two kickers, so the loop below runs
                // from the smaller kicker index to the larger.
                if(index1 > index2)
                {
                    SwitchNumbers(ref index1, ref index2);
                }

                if(index3 > index4)
                {
                    SwitchNumbers(ref index3, ref index4);
                }

                if(index2 > index4)
                {
                    SwitchNumbers(ref index2, ref index4);
                }

                List<Hand> hands = new List<Hand>();

                // For "QJs-QTs" the fixed rank is Q and i walks over the J and T indices, giving 4
                // suited hands each when there are four suits.
                if(pocketSuit1 == PocketSuit.Same)  //QJs-QTs
                {
                    for(int i = index2; i <= index4; i++)
                    {
                        hands.AddRange(GetPocketHands(index1, i, pocketSuit1));
                    }
                }
                else if(pocketSuit1 == PocketSuit.Other)    //QJo-QTo
                {
                    for(int i = index2; i <= index4; i++)
                    {
                        hands.AddRange(GetPocketHands(i, index1, pocketSuit1));
                    }
                }

                return hands;
            }
            else
            {
                throw new ArgumentException(nameof(text));
            }
        }

        /// <summary>
        /// Inverse of ParseRank. It always emits the upper-case letter or digit, and this is what
        /// the range text items are built from.
        /// </summary>
        public static string GetRankText(RANK rank)
        {
            switch (rank)
            {
                case RANK.RankAce:
                    return "A";
                case RANK.RankKing:
                    return "K";
                case RANK.RankQueen:
                    return "Q";
                case RANK.RankJack:
                    return "J";
                case RANK.RankTen:
                    return "T";
                case RANK.Rank9:
                    return "9";
                case RANK.Rank8:
                    return "8";
                case RANK.Rank7:
                    return "7";
                case RANK.Rank6:
                    return "6";
                case RANK.Rank5:
                    return "5";
                case RANK.Rank4:
                    return "4";
                case RANK.Rank3:
                    return "3";
                case RANK.Rank2:
                    return "2";
                default:
                    throw new ArgumentException(nameof(rank));
            }
        }

        /// <summary>
        /// Inverse of ParseSuit, always in lower case.
        /// </summary>
        public static string GetSuitText(SUIT suit)
        {
            switch (suit)
            {
                case SUIT.Hearts:
                    return "h";
                case SUIT.Clubs:
                    return "c";
                case SUIT.Diamonds:
                    return "d";
                case SUIT.Spades:
                    return "s";
                default:
                    throw new ArgumentException(nameof(suit));
            }
        }

        /// <summary>
        /// Reads the pocket suffix letter, in either case: s means suited and o means offsuit.
        /// </summary>
        public static PocketSuit ParsePocketSuit(char suit)
        {
            switch (suit)
            {
                case 'S':   //same
                case 's':
                    return PocketSuit.Same;
                case 'O':   //other
                case 'o':
                    return PocketSuit.Other;
                default:
                    throw new ArgumentException(nameof(suit));
            }
        }
        #endregion

        /// <summary>
        /// Builds concrete hands for ranks i and j, with no check that i and j fit the PocketSuit
        /// given. Callers pass equal indices only for PP. For suited and offsuit the argument order
        /// decides which rank appears as card1.
        /// </summary>
        public static List<Hand> GetPocketHands (int i, int j, PocketSuit pocketSuit)
        {
            RANK rank1 = (RANK)i;
            RANK rank2 = (RANK)j;

            List<Hand> pocketHands = new List<Hand>();

            switch (pocketSuit)
            {
                // Each unordered pair of distinct suits is taken once, through the suit2 > suit1
                // test. Four suits give C(4,2) = 6 combinations.
                case PocketSuit.PP: //AA //22
                    foreach (SUIT suit1 in suits)
                    {
                        foreach (SUIT suit2 in suits)
                        {
                            // The test compares enum values, so the result depends on SUIT order
                            // only for which suit lands on which card, not for the count.
                            if(suit2 > suit1)
                            {
                                Card card1 = new Card(rank1, suit1);
                                Card card2 = new Card(rank2, suit2);

                                Hand hand = new Hand(new Card[] { card1, card2 });
                                pocketHands.Add(hand);
                            }
                        }
                    }
                    break;
                // One hand per suit, both cards sharing it: 4 hands when there are four suits.
                case PocketSuit.Same:
                    foreach(SUIT suit in suits)
                    {
                        Card card1 = new Card(rank1, suit);
                        Card card2 = new Card(rank2, suit);

                        Hand hand = new Hand(new Card[] { card1, card2 });
                        pocketHands.Add(hand);
                    }
                    break;
                // Every ordered pair of different suits: 4 × 3 = 12 hands for four suits. Because
                // the ranks differ, ordered pairs do not duplicate each other.
                case PocketSuit.Other:
                    foreach(SUIT suit1 in suits)
                    {
                        foreach(SUIT suit2 in suits)
                        {
                            if(suit1 != suit2)
                            {
                                // The suits are crossed: card1 takes suit2 and card2 takes suit1.
                                Card card1 = new Card(rank1, suit2);
                                Card card2 = new Card(rank2, suit1);

                                Hand hand = new Hand(new Card[] { card1, card2 });
                                pocketHands.Add(hand);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

            return pocketHands;
        }

        /// <summary>
        /// Swaps two ints in place. The parsers use it to put rank indices into ascending order.
        /// </summary>
        public static void SwitchNumbers (ref int n1, ref int n2)
        {
            int temp = n1;
            n1 = n2;
            n2 = temp;
        }

        #region Parsing + Building Strings

        /// <summary>
        /// Replaces the weights in rangeModel with those described by rangeText. Weights are
        /// decimals, or percentages when isInputWeightDecimal is false. A token that cannot be
        /// parsed throws ArgumentException naming it. Hands changed before that token keep their
        /// new weights.
        /// </summary>
        public static void ParseRangeTextDescription(string rangeText, bool isInputWeightDecimal, ref Range rangeModel)
        {
            // Null, empty or all-whitespace text returns before the reset below, so the model
            // keeps its previous weights.
            if (String.IsNullOrEmpty(rangeText) || String.IsNullOrWhiteSpace(rangeText))
            {
                return ;
            }

            // All whitespace is removed, so "A K s" reads as "AKs" and line breaks between bracket
            // labels vanish.
            string sanitizedRangeText = regexWhitespace.Replace(rangeText, String.Empty);

            // The lookaround splits and trailing commas can leave empty strings, and these are
            // filtered out here.
            string[] splitText = regexSplitBase.Split(sanitizedRangeText).Where(l => !String.IsNullOrEmpty(l)).ToArray();

            // Every hand is cleared first, so any hand the text does not mention ends with weight
            // 0 and disabled.
            Pocket[,] pockets = rangeModel.Pockets;
            int lastRow = pockets.GetUpperBound(0);
            int lastColumn = pockets.GetUpperBound(1);
            for (int k = pockets.GetLowerBound(0); k <= lastRow; k++)
            {
                for (int m = pockets.GetLowerBound(1); m <= lastColumn; m++)
                {
                    pockets[k, m].Hands.ForEach(h => { h.Weight = (decimal)0.0; h.IsEnabled = false; });
                }
            }


            // The weight applied to hand tokens. It is 1.0 outside brackets and the bracket value
            // inside. It is reset to 1.0 after each colon and each closing bracket.
            decimal weight = (decimal)1.0;
            Hand singlehand = new Hand();                   //AsKs
            // The hands of the most recent hand token. A following ":weight" re-weights exactly
            // these.
            List<Hand> pocket = new List<Hand>();
            // Brackets may not nest: only 0 or 1 is valid, enforced at each open, close and colon.
            int openWeightBrackets = 0;
            foreach (string str in splitText)
            {
                try
                {
                    // Colon weight: it applies to the hands of the token just before it. For
                    // example "KK:40" with percent input sets KK to 0.40. A leading ":40" with no
                    // earlier token updates nothing.
                    if (regexWeightColon.IsMatch(str))
                    {
                        // A colon inside a bracket block is rejected, so a hand never gets two
                        // competing weights.
                        if (openWeightBrackets != 0)
                        {
                            throw new ArgumentException();
                        }
                        // Substring(1) drops the colon. The invariant culture makes "." the
                        // decimal separator whatever the UI locale.
                        weight = Convert.ToDecimal(str.Substring(1), CultureInfo.InvariantCulture);
                        if (!isInputWeightDecimal)
                        {
                            weight /= 100.0m;
                        }
                        // These hands were already set to the previous weight when their token was
                        // read. This overwrites them.
                        foreach (Hand hand in pocket)   //:0.4
                        {
                            rangeModel.UpdateHandWeight(hand, weight);
                        }
                        // The colon weight is not carried to later tokens.
                        weight = 1.0m;
                    }
                    else if (regexWeightBracketsStart.IsMatch(str))
                    {
                        // A second "[w]" before "[/w]" is rejected.
                        if (openWeightBrackets != 0)
                        {
                            throw new ArgumentException();
                        }
                        // The enclosing brackets are removed. "[50]" gives 50, or 0.5 after
                        // percent conversion.
                        weight = Convert.ToDecimal(str.Substring(1, str.Length - 2), CultureInfo.InvariantCulture);
                        if (!isInputWeightDecimal)
                        {
                            weight /= 100.0m;
                        }
                        openWeightBrackets++;

                    }
                    else if (regexWeightBracketsEnd.IsMatch(str))
                    {
                        // A closer needs exactly one open block.
                        if(openWeightBrackets != 1)
                        {
                            throw new ArgumentException();
                        }
                        // Substring(2, Length - 3) skips "[/" and the final "]".
                        decimal weight2 = Convert.ToDecimal(str.Substring(2, str.Length - 3), CultureInfo.InvariantCulture);
                        if (!isInputWeightDecimal)
                        {
                            weight2 /= 100.0m;
                        }

                        // The two labels are compared after conversion, so "[40]...[/40]" passes
                        // and "[40]...[/30]" throws.
                        if(weight2 != weight)   //[0.4]range[/0.3]
                        {
                            throw new ArgumentException();
                        }
                        // The block closes and later tokens return to weight 1.0.
                        openWeightBrackets--;
                        weight = 1.0m;
                    }
                    else //hand, pocket, pp+, pp-pp
                    {
                        // Patterns are tried from most to least specific. regexPocket and
                        // regexPocketPlus cannot both match because only the latter ends in "+".
                        if (regexHand.IsMatch(str))    //AsKs
                        {
                            singlehand = ParseHand(str);
                            pocket = new List<Hand>()
                            {
                                singlehand
                            };
                        }
                        else if (regexPocket.IsMatch(str))
                        {
                            pocket = ParsePocket(str);
                        }
                        else if (regexPocketPlus.IsMatch(str))
                        {
                            pocket = ParsePocketPlus(str);
                        }
                        else if (regexPocketsRange.IsMatch(str))
                        {
                            pocket = ParsePocketsRange(str);
                        }
                        else
                        {
                            throw new ArgumentException();
                        }

                        // UpdateHandWeight on the Range model stores each hand's weight. Its
                        // effect on the grid is defined there.
                        foreach (Hand hand in pocket)
                        {
                            rangeModel.UpdateHandWeight(hand, weight);
                        }
                    }
                }
                catch
                {
                    // Every failure inside the token, whether a regex mismatch, a bracket rule, a
                    // number format error or a throw from a Parse helper, becomes one
                    // ArgumentException whose message ends with the token.
                    throw new ArgumentException("Not able to convert - " + str);
                }
            }
        }

        /// <summary>
        /// Joins range text items into one string. The colon style gives "AK:0.5, ". The bracket
        /// style wraps each item or, with isGroupSingleWeightLabel, each weight group. With
        /// matching weight-format flags, ParseRangeTextDescription can read the result back because
        /// whitespace and empty tokens are ignored there.
        /// </summary>
        public static string BuildRangeTextDescription(List<RangeTextItem> textItems, bool isWeightFormatColon, bool isWeightFormatSquareBrackets, bool isOutputWeightDecimal, bool isGroupingEnable, bool isGroupSingleWeightLabel, bool isLineBreaksEnable)
        {
            // Neither style chosen: this message is returned in place of a range. If both are set,
            // colon style wins in both branches below.
            if(!isWeightFormatColon && !isWeightFormatSquareBrackets)
            {
                return "Weight format was not set.";
            }

            string str = "";
            string lineSeparator = "\n";


            // With line breaks disabled, the group separators and bracket label breaks below add
            // nothing.
            if (!isLineBreaksEnable)
            {
                lineSeparator = string.Empty;
            }

            // Grouping puts every item of one weight together, with the highest weight first.
            // Weight 1.0 items are still labelled here, unlike in the ungrouped branch.
            if (isGroupingEnable)
            {
                // Each group's key is the exact decimal weight, so 0.5 and 0.50 fall in the same
                // group.
                using (IEnumerator<IGrouping<decimal, RangeTextItem>> enumerator = (
                    from item in textItems
                    group item by item.Weight into g
                    orderby g.Key descending
                    select g).GetEnumerator())
                {
                    //main grouping handling
                    while (enumerator.MoveNext())
                    {
                        IGrouping<decimal, RangeTextItem> current = enumerator.Current;
                        string rangeWeight = "";
                        //checking the weight output format
                        if (isOutputWeightDecimal)
                        {
                            // At least one decimal place is shown: 1 gives "1.0" and 0.25 gives
                            // "0.25".
                            rangeWeight = current.Key.ToString("0.0########", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // The "%" format multiplies by 100: 0.25 gives "25%" and then "25"
                            // once the sign is removed. This is the form ParseRangeTextDescription
                            // divides back by 100.
                            rangeWeight = current.Key.ToString("0.##########%", CultureInfo.InvariantCulture).Replace("%", "");
                        }
                        //checking the selected format
                        if (isWeightFormatColon)
                        {
                            // Each item of the group gets its own ":weight" suffix.
                            foreach (RangeTextItem rangeTextItem in current)
                            {
                                str = str + rangeTextItem.Text + ":" + rangeWeight + separator;
                            } 
                        }
                        else if (isWeightFormatSquareBrackets)
                        {
                            // One label pair per group: "[25]" + break + "AA, KK" + break +
                            // "[/25],".
                            if (isGroupSingleWeightLabel)
                            {
                                str = str + "[" + rangeWeight + "]" + lineSeparator;
                                foreach (RangeTextItem rangeTextItem in current)
                                {
                                    str = str + rangeTextItem.Text + separator;
                                }
                                // This removes the ", " after the last item of the group. The
                                // group is never empty, so the removed characters are always that
                                // separator.
                                if (str.Length >= separator.Length)
                                {
                                    str = str.Substring(0, str.Length - separator.Length);
                                }

                                // The trailing comma separates this block from the next group's
                                // opener when breaks are off.
                                str = str + lineSeparator + "[/" + rangeWeight + "],";
                            }
                            else
                            {
                                // Without a single label, each item is wrapped in its own matching
                                // bracket pair.
                                foreach (RangeTextItem rangeTextItem in current)
                                {
                                    str = str + "[" + rangeWeight + "]" + rangeTextItem.Text + "[/" + rangeWeight + "]" + separator;
                                }
                            }
                        }

                        // A blank line separates groups when line breaks are enabled.
                        str = str + lineSeparator + lineSeparator;
                    }
                }
            }
            else textItems.ForEach(item =>
            {
                //checking ranges with 1.0 weight and overwriting the text
                if (item.Weight == (decimal)1.0)
                {
                    // Weight 1.0 is the parser's default, so these items are written bare.
                    str = str + item.Text + separator;
                }
                else
                {
                    string rangeWeight = "";
                    //checking the weight output format
                    if (isOutputWeightDecimal)
                    {
                        // This format allows one more decimal digit than the grouped branch.
                        rangeWeight = item.Weight.ToString("0.0#########", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Percent output as above: 0.125 becomes "12.5".
                        rangeWeight = item.Weight.ToString("0.##########%", CultureInfo.InvariantCulture).Replace("%", "");
                    }
                    //checking the selected format
                    if (isWeightFormatColon)
                    {
                        // Like the grouped branch, every item keeps its trailing ", ".
                        str = str + item.Text + ":" + rangeWeight + separator;
                    }
                    else if (isWeightFormatSquareBrackets)
                    {
                        str = str + "[" + rangeWeight + "]" + item.Text + "[/" + rangeWeight + "]" + separator;
                    }
                }
            });
            
            return str;
        }

        /// <summary>
        /// Builds the shortest item list it can find for the range's non-zero hands. Stages run in
        /// order: plus forms, then "-" ranges, then whole pockets, then single hands. Each stage
        /// sets IsEnabled false on the hands it covers, so later stages only see what is left. By
        /// the end every hand in the range has IsEnabled false. The allow flags skip stages, and
        /// skipped stages leave more work to the later ones.
        /// </summary>
        public static List<RangeTextItem> GetRangeTextItems(Range range, bool allowPocket, bool allowPocketsRange, bool allowPocketPlus)
        {
            List<RangeTextItem> handsPockets = new List<RangeTextItem>();

            // IsEnabled is reset from the weights here and used as the "not yet covered" marker
            // from then on. Any value it held before is discarded.
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    range.Pockets[i, j].Hands.ForEach(h => h.IsEnabled = (h.Weight > (decimal)0.0));
                }
            }
            // Plus forms only describe runs anchored at index 0 for pairs, or at the adjacent
            // kicker for suited and offsuit pockets, matching how ParsePocketPlus expands them.
            if (allowPocketPlus)
            {
                // Counts how many pairs, starting at index 0, are fully enabled and share one
                // weight. The count stops at the first gap or weight change.
                int pairsCount = 0;
                decimal? pairsWeight = null;
                {
                    decimal weight = (decimal)0.0;
                    for (int j = 0; j < 13; j++)
                    {
                        if (range.Pockets[j, j].Hands.Any(h => !h.IsEnabled))
                        {
                            break;
                        }

                        // The first hand's weight stands for the pocket. The check a few lines
                        // below makes sure every hand of the pocket has it.
                        weight = range.Pockets[j, j].Hands.First().Weight;
                        if (!pairsWeight.HasValue)
                        {
                            pairsWeight = weight;
                        }
                        // A pair with a different weight ends the run even if it is fully
                        // selected.
                        if (weight != pairsWeight)
                        {
                            break;
                        }

                        if (range.Pockets[j, j].Hands.Any(h => h.Weight != weight))
                        {
                            break;
                        }

                        pairsCount++;
                    }
                }
                // At least two pairs are needed, so a lone first pair is left for the later
                // stages. Pairs at indices 0, 1 and 2 at weight 0.5 give "XX+" with the index-2
                // rank at 0.5.
                if (pairsCount >= 2)
                {
                    for (int k = 0; k <= pairsCount - 1; k++)
                    {
                        range.Pockets[k, k].Hands.ForEach(h => h.IsEnabled = false);
                    }

                    // The count becomes the last index of the run, which is the rank written
                    // before "+".
                    pairsCount--;
                    string rankText = GetRankText((RANK)pairsCount);
                    RangeTextItem item = new RangeTextItem
                    {
                        Weight = pairsWeight.Value,
                        Text = rankText + rankText + "+",
                        Type = RangeTextItemType.PocketPlusPair
                    };
                    handsPockets.Add(item);
                }
                // Suited plus per row j: the scan starts at column j+1, so the run must begin with
                // the adjacent kicker, as ParsePocketPlus expects.
                for (int j = 0; j < 13; j++)
                {
                    int sameSuitCount = 0;
                    decimal weight = (decimal)0.0;
                    decimal? firstWeight = null;
                    for (int l = j + 1; l < 13; l++)
                    {
                        if (range.Pockets[j, l].Hands.Any(h => !h.IsEnabled))
                        {
                            break;
                        }

                        weight = range.Pockets[j, l].Hands.First().Weight;
                        if (!firstWeight.HasValue)
                        {
                            firstWeight = weight;
                        }
                        if (weight != firstWeight)
                        {
                            break;
                        }

                        if (range.Pockets[j, l].Hands.Any(h => h.Weight != weight))
                        {
                            break;
                        }

                        sameSuitCount++;
                    }
                    // For example, row 0 with columns 1, 2 and 3 enabled at equal weight gives a
                    // count of 3. That is turned into the last column index, 3, and emitted as
                    // rank0 + rank3 + "s+".
                    if (sameSuitCount >= 2)
                    {
                        // The count is turned into the last covered column index.
                        sameSuitCount += j;
                        for (int m = j + 1; m <= sameSuitCount; m++)
                        {
                            range.Pockets[j, m].Hands.ForEach(h => h.IsEnabled = false);
                        }

                        string highRankText = GetRankText((RANK)j);
                        string lowRankText = GetRankText((RANK)sameSuitCount);
                        RangeTextItem item = new RangeTextItem
                        {
                            Weight = firstWeight.Value,
                            Text = highRankText + lowRankText + "s" + "+",
                            Type = RangeTextItemType.PocketPlusSameSuit
                        };
                        handsPockets.Add(item);
                    }
                }
                // Offsuit plus runs down column j through the cells below the diagonal (row n >
                // j), mirroring the suited scan.
                for (int j = 0; j < 13; j++)
                {
                    int otherSuitCount = 0;
                    decimal weight = (decimal)0.0;
                    decimal? firstWeight = null;
                    for (int n = j + 1; n < 13; n++)
                    {
                        if (range.Pockets[n, j].Hands.Any(h => !h.IsEnabled))
                        {
                            break;
                        }

                        weight = range.Pockets[n, j].Hands.First().Weight;
                        if (!firstWeight.HasValue)
                        {
                            firstWeight = weight;
                        }
                        if (weight != firstWeight)
                        {
                            break;
                        }

                        if (range.Pockets[n, j].Hands.Any(h => h.Weight != weight))
                        {
                            break;
                        }

                        otherSuitCount++;
                    }
                    // Same threshold and index arithmetic as the suited case, with the "o+"
                    // suffix.
                    if (otherSuitCount >= 2)
                    {
                        otherSuitCount += j;
                        for (int m = j + 1; m <= otherSuitCount; m++)
                        {
                            range.Pockets[m, j].Hands.ForEach(h => h.IsEnabled = false);
                        }

                        string highRankText = GetRankText((RANK)j);
                        string lowRankText = GetRankText((RANK)otherSuitCount);
                        RangeTextItem item = new RangeTextItem
                        {
                            Weight = firstWeight.Value,
                            Text = highRankText + lowRankText + "o" + "+",
                            Type = RangeTextItemType.PocketPlusOtherSuit
                        };
                        handsPockets.Add(item);
                    }
                }
            }
            // "-" ranges can start anywhere, and one line of the grid can produce several of them
            // when weights change partway along.
            if (allowPocketsRange)
            {
                {
                    // Walks the diagonal as a small state machine. A run opens on a matching pair
                    // and stays open while pairs match at the same weight. It closes on a gap, on
                    // a weight change, or on reaching index 12.
                    int startIndex = 0;
                    bool isPocketMatching = false;
                    bool isRangeOpen = false;
                    bool isWeightChanged = false;
                    bool isLastPocket = false;
                    decimal weight = (decimal)0.0;
                    decimal? rangeWeight = null;
                    for (int j = 0; j < 13; j++)
                    {
                        weight = range.Pockets[j, j].Hands.First().Weight;
                        isPocketMatching = range.Pockets[j, j].Hands.All(h => h.IsEnabled && h.Weight == weight);
                        // The non-short-circuit & evaluates both sides. rangeWeight is taken from
                        // the first matching pair only when no run weight is set.
                        if (!rangeWeight.HasValue & isPocketMatching)
                        {
                            rangeWeight = weight;
                        }
                        // A pair matches only if every hand is still enabled, so pairs already
                        // covered by "XX+" break the run.
                        if (isPocketMatching)
                        {
                            if (!isRangeOpen)
                            {
                                startIndex = j;
                                isRangeOpen = true;
                            }
                            else
                            {
                                if (weight != rangeWeight)
                                {
                                    isWeightChanged = true;
                                }
                                else if (j == 12)
                                {
                                    isLastPocket = true;
                                }
                            }
                        }
                        // Closing: the run normally ends at the previous pair. When index 12 is
                        // the run's last matching pair, it ends at 12 inclusive.
                        if (isRangeOpen && (!isPocketMatching || isWeightChanged || isLastPocket))
                        {
                            // Pairs 3..5 at 0.5 followed by 6..7 at 0.25 and a gap at 8 emit "3-5"
                            // at 0.5 when j = 6. They then emit "6-7" at 0.25 when j = 8.
                            int endIndex = isLastPocket ? j : (j - 1);
                            if (endIndex - startIndex >= 1)
                            {
                                for (int k = startIndex; k <= endIndex; k++)
                                {
                                    range.Pockets[k, k].Hands.ForEach(h => h.IsEnabled = false);
                                }

                                string startRankText = GetRankText((RANK)startIndex);
                                string endRankText = GetRankText((RANK)endIndex);
                                RangeTextItem item = new RangeTextItem
                                {
                                    Weight = rangeWeight.Value,
                                    Text = startRankText + startRankText + "-" + endRankText + endRankText,
                                    Type = RangeTextItemType.PocketRangePair
                                };
                                handsPockets.Add(item);
                            }
                            // On a weight change the current pair starts the next run at its own
                            // weight, so it is not lost.
                            if (isWeightChanged)
                            {
                                startIndex = j;
                                rangeWeight = weight;
                                isWeightChanged = false;
                            }
                            else
                            {
                                rangeWeight = null;
                                isRangeOpen = false;
                            }
                        }
                    }
                }
                // Suited ranges along row j over columns l > j, using the same state machine. Each
                // row starts from a fresh state.
                for (int j = 0; j < 13; j++)
                {
                    int startIndex = 0;
                    bool isPocketMatching = false;
                    bool isRangeOpen = false;
                    bool isWeightChanged = false;
                    bool isLastPocket = false;
                    decimal weight = (decimal)0.0;
                    decimal? rangeWeight = null;
                    // The label repeats the row rank on both ends, as in "QJs-QTs", which
                    // ParsePocketsRange's 7-character branch accepts.
                    for (int l = j + 1; l < 13; l++)
                    {
                        weight = range.Pockets[j, l].Hands.First().Weight;
                        isPocketMatching = range.Pockets[j, l].Hands.All(h => h.IsEnabled && h.Weight == weight);
                        if (isPocketMatching)
                        {
                            if (!isRangeOpen)
                            {
                                startIndex = l;
                                isRangeOpen = true;
                                if (!rangeWeight.HasValue)
                                {
                                    rangeWeight = weight;
                                }
                            }
                            else
                            {
                                if (weight != rangeWeight)
                                {
                                    isWeightChanged = true;
                                }
                                else if (l == 12)
                                {
                                    isLastPocket = true;
                                }
                            }
                        }
                        if (isRangeOpen && (!isPocketMatching || isWeightChanged || isLastPocket))
                        {
                            int endIndex = isLastPocket ? l : (l - 1);
                            if (endIndex - startIndex >= 1)
                            {
                                for (int m = startIndex; m <= endIndex; m++)
                                {
                                    range.Pockets[j, m].Hands.ForEach(h => h.IsEnabled = false);
                                }

                                string highRankText = GetRankText((RANK)j);
                                string startRankText = GetRankText((RANK)startIndex);
                                string endRankText = GetRankText((RANK)endIndex);
                                RangeTextItem item = new RangeTextItem
                                {
                                    Weight = rangeWeight.Value,
                                    Text = highRankText + startRankText + "s" + "-" + highRankText + endRankText + "s",
                                    Type = RangeTextItemType.PocketRangeSameSuit
                                };
                                handsPockets.Add(item);
                            }
                            if (isWeightChanged)
                            {
                                startIndex = l;
                                rangeWeight = weight;
                                isWeightChanged = false;
                            }
                            else
                            {
                                rangeWeight = null;
                                isRangeOpen = false;
                            }
                        }
                    }
                }
                // Offsuit ranges down column j over rows n > j. The label puts the column rank
                // first on both ends, with the "o" suffix.
                for (int j = 0; j < 13; j++)
                {
                    int startIndex = 0;
                    bool isPocketMatching = false;
                    bool isRangeOpen = false;
                    bool isWeightChanged = false;
                    bool isLastPocket = false;
                    decimal weight = (decimal)0.0;
                    decimal? rangeWeight = null;
                    for (int n = j + 1; n < 13; n++)
                    {
                        weight = range.Pockets[n, j].Hands.First().Weight;
                        isPocketMatching = range.Pockets[n, j].Hands.All(h => h.IsEnabled && h.Weight == weight);
                        if (isPocketMatching)
                        {
                            if (!isRangeOpen)
                            {
                                startIndex = n;
                                isRangeOpen = true;
                                if (!rangeWeight.HasValue)
                                {
                                    rangeWeight = weight;
                                }
                            }
                            else
                            {
                                if (weight != rangeWeight)
                                {
                                    isWeightChanged = true;
                                }
                                else if (n == 12)
                                {
                                    isLastPocket = true;
                                }
                            }
                        }
                        if (isRangeOpen && (!isPocketMatching || isWeightChanged || isLastPocket))
                        {
                            int endIndex = isLastPocket ? n : (n - 1);
                            if (endIndex - startIndex >= 1)
                            {
                                for (int m = startIndex; m <= endIndex; m++)
                                {
                                    range.Pockets[m, j].Hands.ForEach(h => h.IsEnabled = false);
                                }

                                string highRankText = GetRankText((RANK)j);
                                string startRankText = GetRankText((RANK)startIndex);
                                string endRankText = GetRankText((RANK)endIndex);
                                RangeTextItem item = new RangeTextItem
                                {
                                    Weight = rangeWeight.Value,
                                    Text = highRankText + startRankText + "o" + "-" + highRankText + endRankText + "o",
                                    Type = RangeTextItemType.PocketSuitRangeOther
                                };
                                handsPockets.Add(item);
                            }
                            if (isWeightChanged)
                            {
                                startIndex = n;
                                rangeWeight = weight;
                                isWeightChanged = false;
                            }
                            else
                            {
                                rangeWeight = null;
                                isRangeOpen = false;
                            }
                        }
                    }
                }
            }
            // Any pocket whose hands are all still enabled at one weight becomes a single item.
            // Zero-weight pockets were disabled at the start, so they never qualify.
            if (allowPocket)
            {
                decimal weight = (decimal)0.0;
                for (int k = 0; k < 13; k++)
                {
                    for (int m = 0; m < 13; m++)
                    {
                        // One covered or zero-weight hand is enough to skip the pocket and leave
                        // its other hands to the single-hand stage.
                        if (range.Pockets[k, m].Hands.All(h => h.IsEnabled))
                        {
                            weight = range.Pockets[k, m].Hands.First().Weight;
                            if (range.Pockets[k, m].Hands.All(h => h.Weight == weight))
                            {
                                range.Pockets[k, m].Hands.ForEach(h => h.IsEnabled = false);
                                RangeTextItem pocketItem = new RangeTextItem
                                {
                                    Weight = weight
                                };
                                // The position in the grid picks the form: the diagonal gives
                                // "XX", row > column gives offsuit and row < column gives suited.
                                // The smaller index rank is always written first.
                                if (m == k)
                                {
                                    pocketItem.Text = GetRankText((RANK)k) + GetRankText((RANK)k);
                                    pocketItem.Type = RangeTextItemType.PocketSimplePair;
                                }
                                else if (k > m)
                                {
                                    // In offsuit cells the column index m is the smaller index, so
                                    // its rank leads.
                                    pocketItem.Text = GetRankText((RANK)m) + GetRankText((RANK)k) + "o";
                                    pocketItem.Type = RangeTextItemType.PocketSimpleOtherSuit;
                                }
                                else
                                {
                                    pocketItem.Text = GetRankText((RANK)k) + GetRankText((RANK)m) + "s";
                                    pocketItem.Type = RangeTextItemType.PocketSimpleSameSuit;
                                }
                                handsPockets.Add(pocketItem);
                            }
                        }
                    }
                }
            }
            // Any hand still enabled is written out alone, using Hand.Text. Its type follows the
            // grid cell it sits in.
            for (int k = 0; k < 13; k++)
            {
                for (int m = 0; m < 13; m++)
                {
                    foreach (Hand hand in range.Pockets[k, m].Hands)
                    {
                        if (hand.IsEnabled && hand.Weight > (decimal)0.0)
                        {
                            hand.IsEnabled = false;
                            RangeTextItem handItem = new RangeTextItem
                            {
                                Weight = hand.Weight,
                                Text = hand.Text
                            };
                            if (m == k)
                            {
                                handItem.Type = RangeTextItemType.HandPair;
                            }
                            else if (k > m)
                            {
                                handItem.Type = RangeTextItemType.HandOtherSuit;
                            }
                            else
                            {
                                handItem.Type = RangeTextItemType.HandSameSuit;
                            }

                            handsPockets.Add(handItem);
                        }
                    }
                }
            }
            // Items are ordered by stage and then by grid position, not by weight.
            // BuildRangeTextDescription regroups them only when grouping is enabled.
            return handsPockets;
        }

        #endregion
    }
}
