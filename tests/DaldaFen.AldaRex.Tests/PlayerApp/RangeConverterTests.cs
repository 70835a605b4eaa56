/*
 * Checks that the range converter view model re-renders its output whenever the input text or a
 * formatting option changes, covering combination expansion, weight formats, rounding and the
 * error text for unreadable input.
 */
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using Xunit;

namespace DaldaFen.AldaRex.Tests.PlayerApp
{
    public class RangeConverterTests
    {
        [Fact]
        public void ConvertsRangeTextAndReformatsOnOptionChange()
        {
            var vm = RangeConverterViewModel.Create();
            vm.InputRangeText = "AA,[50]AKs[/50]";
            // By default a pair expands to its six combinations and a suited hand to four, each
            // keeping the weight, with a trailing separator.
            Assert.Equal("AhAc, AhAd, AhAs, AcAd, AcAs, AdAs, [50]AhKh[/50], [50]AcKc[/50], [50]AdKd[/50], [50]AsKs[/50], ", vm.OutputRangeText);

            // Setting an option re-renders the text already entered, without new input.
            vm.AllowPocket = true;
            Assert.Equal("AA, [50]AKs[/50], ", vm.OutputRangeText);

            vm.IsWeightFormatSquareBrackets = false;
            vm.IsWeightFormatColon = true;
            Assert.Equal("AA, AKs:50, ", vm.OutputRangeText);

            vm.AllowPocketsRange = true;
            vm.InputRangeText = "AQo,AJo";
            Assert.Equal("AQo-AJo, ", vm.OutputRangeText);
        }

        [Fact]
        public void RoundsUpToStepAndReportsUnreadableText()
        {
            var vm = RangeConverterViewModel.Create();
            vm.AllowPocket = true;
            vm.IsWeightFormatSquareBrackets = false;
            vm.IsWeightFormatColon = true;
            vm.IsRoundingEnable = true;
            vm.InputRangeText = "AKs:0.333";
            // With rounding on, a weight of 0.333 comes out as 1.
            Assert.Equal("AKs:1, ", vm.OutputRangeText);

            vm.InputRangeText = "ZZ";
            Assert.True(vm.ConvertException);
            Assert.Equal("Not able to convert - ZZ", vm.OutputRangeText);
        }
    }
}
