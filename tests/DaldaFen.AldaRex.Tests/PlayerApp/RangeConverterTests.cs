using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using Xunit;

namespace DaldaFen.AldaRex.Tests.PlayerApp
{
    public class RangeConverterTests
    {
        [Fact]
        public void Probe()
        {
            var vm = RangeConverterViewModel.Create();
            vm.InputRangeText = "AA,[50]AKs[/50]";
            var a = vm.OutputRangeText;
            vm.AllowPocket = true;
            var b = vm.OutputRangeText;
            vm.IsWeightFormatColon = true; vm.IsWeightFormatSquareBrackets = false;
            var c = vm.OutputRangeText;
            vm.InputRangeText = "AKs:0.333"; vm.IsRoundingEnable = true; 
            var d = vm.OutputRangeText;
            vm.InputRangeText = "ZZ";
            Assert.Equal("x", a + "\n|" + b + "\n|" + c + "\n|" + d + "\n|" + vm.OutputRangeText + vm.ConvertException);
        }
    }
}
