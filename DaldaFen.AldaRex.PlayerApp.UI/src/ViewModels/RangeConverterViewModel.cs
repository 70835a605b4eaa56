/*
 * Converts a poker hand range written as text into reformatted range text in two stages. The first
 * stage parses the input into a Range model. The second stage optionally rounds hand weights and
 * rebuilds the text with the chosen output options. Changing the input text or the input weight
 * format reruns both stages through the BindableProperty hooks; every other option reruns only the
 * second stage, reusing the parsed model. Preset methods set groups of output options, and the
 * CREV presets prepend a banner that the clipboard copy strips again. Errors in either stage
 * become the output text, with ConvertException set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter;
using Range = DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter.Range;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System.Windows;
using System.Text.RegularExpressions;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    /// <summary>
    /// Range Conversions View Model
    /// </summary>
    [POCOViewModel]
    public class RangeConverterViewModel
    {
        #region === CREV CONST ===
        /// <summary>
        /// The CREV presets prepend this banner to the output, and the same text serves unchanged
        /// as the pattern of crevRegex.
        /// </summary>
        static string crevMessage = "==================\nIMPORTANT - CREV Limitations:\nPreflop: LIMITED to 5 weights only.\nPreflop: WILL NOT accept separate hands like 8s7c and will recognize it like a full 87o pocket.\nPostflop: WILL NOT accept any range with weights, weights can be applied to the condition node only.\n==================";
        /// <summary>
        /// Compiled once and shared by all instances; used only to strip the banner when copying
        /// output.
        /// </summary>
        static Regex crevRegex = new Regex(crevMessage, RegexOptions.Compiled);
        #endregion

        #region === Public Services ===
        public virtual IMessageBoxService MessageBoxService { get { return null; } }
        public virtual IDispatcherService DispatcherService { get { return null; } }
        public virtual ICurrentWindowService CurrentWindowService { get { return null; } }
        #endregion
        #region === Public Properties ===
        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual int RoundValueSmart { get; set; } = 1;
        /// <summary>
        /// The bucket size passed to RoundByStep, e.g. 0.01 rounds weights to hundredths; a change
        /// reruns only the second stage.
        /// </summary>
        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual decimal RoundValueStep { get; set; } = 0.01M;
        #endregion
        #region === Private Fields ===
        /// <summary>
        /// Holds rounded copies of the input weights, so rounding never alters the parsed input
        /// model.
        /// </summary>
        private Range rangeModelTemp = new Range();
        /// <summary>
        /// Filled by the first stage from InputRangeText and read by every second-stage run.
        /// </summary>
        private Range rangeModelInput = new Range();
        #endregion

        #region === Constructors ===
        /// <summary>
        /// Constructor
        /// </summary>
        protected RangeConverterViewModel()
        {
            VersionNumber = "1.0.5";
            RoundMode = RoundMode.Step;
            IsWeightFormatSquareBrackets = true;
        }
        /// <summary>
        /// Create method 
        /// used by DevExpress framework 
        /// </summary>
        /// <returns></returns>
        public static RangeConverterViewModel Create()
        {
            // The generated subclass is what makes the BindableProperty hooks call
            // RecalculateFirst or RecalculateSecond on change.
            return ViewModelSource.Create(() => new RangeConverterViewModel());
        }
        #endregion
        #region === Public Properties ===
        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual bool IsWeightFormatColon { get; set; }

        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual bool IsWeightFormatSquareBrackets { get; set; }

        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual RoundMode RoundMode { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual bool AllowPocket { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual bool AllowPocketPlus { get; set; }

        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual bool AllowPocketsRange { get; set; }

        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual bool IsGroupingEnable { get; set; }

        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual bool IsGroupSingleWeightLabel { get; set; }

        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual bool IsLineBreaksEnable { get; set; }

        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual bool IsRoundingEnable { get; set; }

        /// <summary>
        /// The input weight format changes how text is parsed, so it reruns the first stage, not
        /// just output assembly.
        /// </summary>
        [BindableProperty(OnPropertyChangedMethodName = "RecalculateFirst")]
        public virtual bool IsInputWeightDecimal { get; set; }

        [BindableProperty(OnPropertyChangedMethodName = "RecalculateSecond")]
        public virtual bool IsOutputWeightDecimal { get; set; }

        [BindableProperty(OnPropertyChangedMethodName = "RecalculateFirst")]
        public virtual string InputRangeText { get; set; }

        /// <summary>
        /// Has no hook; the stages write it, and the CREV presets prefix it.
        /// </summary>
        public virtual string OutputRangeText { get; set; }

        /// <summary>
        /// Input Range Size
        /// </summary>
        public virtual double InputRangeSize { get; set; }

        public virtual double OutputRangeSize { get; set; }

        public virtual double DifferenceSize { get; set; }

        /// <summary>
        /// True after either stage caught an exception, in which case OutputRangeText holds the
        /// exception message instead of a range.
        /// </summary>
        public virtual bool ConvertException { get; set; }

        public virtual string VersionNumber { get; set; }
        #endregion
        #region === Public Methods ===
        /// <summary>
        /// Perform Range Conversion 
        /// First Stage - Parse from input text in Range model
        /// </summary>
        public void RecalculateFirst()
        {
            try
            {
                // ref lets the helper fill or replace the input model; if parsing throws, the
                // second stage is skipped and the message becomes the output.
                RHelper.ParseRangeTextDescription(InputRangeText, IsInputWeightDecimal, ref rangeModelInput);
                RecalculateSecond();
            }
            catch (Exception ex)
            {
                OutputRangeText = ex.Message;
                ConvertException = true;
            }
        }
        /// <summary>
        /// Perform Range Conversation
        /// Second Stage - Round to 1/100 or more
        /// Assemble output text from Range model
        /// </summary>
        public void RecalculateSecond()
        {
            try
            {
                List<RangeTextItem> rangeItems = new List<RangeTextItem>();
                if (IsRoundingEnable)
                {
                    // Every temp weight is zeroed first, so hands absent from the current input do
                    // not keep rounded weights from an earlier run.
                    for (int a = 0; a < 13; a++)
                    {
                        for (int b = 0; b < 13; b++)
                        {
                            rangeModelTemp.Pockets[a, b].Hands.ForEach(h => h.Weight = 0.0M);
                        }
                    }

                    for (int a = 0; a < 13; a++)
                    {
                        for (int b = 0; b < 13; b++)
                        {
                            // Positions from the input model index the temp model, so both Range
                            // instances must have the same hand list in each of the 13 by 13
                            // cells.
                            for (int c = 0; c < rangeModelInput.Pockets[a, b].Hands.Count; c++)
                            {
                                // Only positive weights are rounded, and with a positive step
                                // RoundByStep lifts any small weight to at least one step, so no
                                // listed hand drops out through rounding.
                                if (rangeModelInput.Pockets[a, b].Hands[c].Weight > 0.0M)
                                {
                                    rangeModelTemp.Pockets[a, b].Hands[c].Weight = RoundByStep(rangeModelInput.Pockets[a, b].Hands[c].Weight, RoundValueStep);
                                }
                            }
                        }
                    }
                    //order items 
                    rangeItems = RHelper.GetRangeTextItems(rangeModelTemp, AllowPocket, AllowPocketsRange, AllowPocketPlus).OrderBy(i => i.Type).ToList();
                }
                else
                {
                    //order items 
                    rangeItems = RHelper.GetRangeTextItems(rangeModelInput, AllowPocket, AllowPocketsRange, AllowPocketPlus).OrderBy(i => i.Type).ToList();
                }
                // Output options are applied only here; the items arrive sorted by OrderBy, which
                // is stable and keeps the helper's order within each Type.
                OutputRangeText = RHelper.BuildRangeTextDescription(rangeItems, IsWeightFormatColon, IsWeightFormatSquareBrackets,
                    IsOutputWeightDecimal, IsGroupingEnable, IsGroupSingleWeightLabel, IsLineBreaksEnable);
                DifferenceSize = InputRangeSize - OutputRangeSize;
                ConvertException = false;
            }
            catch (Exception ex)
            {
                OutputRangeText = ex.Message;
                ConvertException = true;
            }
        }

        /// <summary>
        /// Set Round Mode
        /// </summary>
        /// <param name="mode"></param>
        public void SetRoundMode(RoundMode mode)
        {
            // The property hook reruns the second stage when the mode value changes.
            RoundMode = mode;
        }
        /// <summary>
        /// Each assignment below can trigger RecalculateSecond through its hook. The explicit call
        /// guarantees a rebuild even if no option changed, and the banner is prefixed last so it
        /// survives. Any later option change rebuilds the output and drops the banner.
        /// </summary>
        public void SetCrevPreflopSetup()
        {
            AllowPocket = true;
            AllowPocketPlus = false;
            AllowPocketsRange = true;
            IsLineBreaksEnable = false;
            IsWeightFormatColon = false;
            IsGroupingEnable = true;
            IsGroupSingleWeightLabel = true;
            IsWeightFormatSquareBrackets = true;
            IsOutputWeightDecimal = false;
            RecalculateSecond();
            OutputRangeText = crevMessage + OutputRangeText;
        }
        /// <summary>
        /// Same as the preflop preset, except that line breaks are enabled.
        /// </summary>
        public void SetCrevPostflopSetup()
        {
            AllowPocket = true;
            AllowPocketPlus = false;
            AllowPocketsRange = true;
            IsLineBreaksEnable = true;
            IsWeightFormatColon = false;
            IsGroupingEnable = true;
            IsGroupSingleWeightLabel = true;
            IsWeightFormatSquareBrackets = true;
            IsOutputWeightDecimal = false;
            RecalculateSecond();
            OutputRangeText = crevMessage + OutputRangeText;
        }
        /// <summary>
        /// Uses colon weights with decimal output and allows pocket-plus notation; no banner is
        /// added.
        /// </summary>
        public void SetPioSolverSetup()
        {
            AllowPocket = true;
            AllowPocketPlus = true;
            AllowPocketsRange = true;
            IsLineBreaksEnable = false;
            IsWeightFormatColon = true;
            IsGroupingEnable = true;
            IsGroupSingleWeightLabel = true;
            IsWeightFormatSquareBrackets = false;
            IsOutputWeightDecimal = true;
            RecalculateSecond();
        }
        /// <summary>
        /// Turns off all three pocket notations while keeping grouping and square-bracket weights.
        /// </summary>
        public void SetSimplePostflopSetup()
        {
            AllowPocket = false;
            AllowPocketPlus = false;
            AllowPocketsRange = false;
            IsLineBreaksEnable = false;
            IsWeightFormatColon = false;
            IsGroupingEnable = true;
            IsGroupSingleWeightLabel = true;
            IsWeightFormatSquareBrackets = true;
            IsOutputWeightDecimal = false;
            RecalculateSecond();
        }


        public void InputTextClear()
        {
            // Setting the input text fires RecalculateFirst, so both stages rerun on the empty
            // text.
            InputRangeText = string.Empty;
        }
        public void InputTextFromClipboard()
        {
            // Replaces the input with the clipboard text, which reruns both stages.
            InputRangeText = Clipboard.GetText();
        }
        public void OutputTextToClipboard()
        {
            // Strips the CREV banner before copying, so the clipboard receives only the range
            // text.
            Clipboard.SetText(crevRegex.Replace(OutputRangeText,string.Empty));
        }
        #endregion
        #region === Private Methods ===
        /// <summary>
        /// Function to round to step
        /// value is rounded to the nearest multiple of the step
        /// value not above the step becomes the step
        /// result is never above 1.0
        /// </summary>
        /// <param name="value"></param>
        /// <param name="step"></param>
        /// <returns></returns>
        private decimal RoundByStep(decimal value, decimal step)
        {
            decimal curbucket = 0.0M;
            decimal bucket = 0.0M;
            decimal dif = 0.0M;
            // A zero or negative step would never advance the bucket, so the value is returned
            // unchanged.
            if (step <= 0.0M)
            {
                return value;
            }
            while (true)
            {
                // This test applies only on the first pass: with step 0.01, a value of 0.004
                // returns 0.01.
                if (bucket == 0.0M && step >= value)
                {
                    return step;
                }
                // Walks up in multiples of step, taking about value/step passes, e.g. 24 passes
                // for 0.237 with step 0.01.
                bucket = bucket + step;
                // The cap is checked before the nearest-neighbour test: with step 0.3, a value of
                // 0.91 passes 0.9, the next bucket is 1.2, and 1.0 is returned even though 0.9 is
                // closer.
                if (bucket > 1.0M)
                {
                    return 1.0M;
                }
                else if (bucket > value)
                {
                    // Picks the nearer neighbour: for 0.237 with step 0.01, top is 0.003 and dif
                    // is 0.007, giving 0.24; for 0.235 both are 0.005, and the tie returns the
                    // lower 0.23.
                    decimal top = bucket - value;
                    dif = value - curbucket;
                    if (top < dif)
                    {
                        return bucket;
                    }
                    else
                    {
                        return curbucket;
                    }
                }
                else
                {
                    // Exact multiples resolve through here: for 0.24, bucket 0.24 becomes
                    // curbucket, the next bucket 0.25 gives top 0.01 and dif 0, and 0.24 is
                    // returned.
                    curbucket = bucket;
                    continue;
                }
            }
        }
        #endregion
    }
}
