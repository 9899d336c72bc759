using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using PASESA;

namespace PASESA.Tests
{
    public class ViewModelTests : IDisposable
    {
        public ViewModelTests()
        {
            TestFolder.Clean();
        }

        public void Dispose()
        {
            TestFolder.Clean();
        }

        private static List<ID_Datas> People()
        {
            var collector = new ID_Collector();
            collector.AddBlock(1, 1, 10);
            collector.AddUser(1, "19500101", "イチ", 11, "");
            collector.AddUser(2, "19500101", "ニ", 22, "");
            collector.AddUser(1, "19600101", "サン", 11, "");
            collector.AddUser(2, "19500101", "ヨン", 11, "");
            collector.Datas[0].idData[3].Status = 2;
            return collector.Datas;
        }

        private static string[] Listed(PASESA_ViewModel vm)
        {
            return vm.curr_IDListView.idDataView.Select(d => d.UserName).ToArray();
        }

        [Fact]
        public void SearchesListOnlyListedMatchesWithinTheLimit()
        {
            var vm = new PASESA_ViewModel(0);

            vm.GetLimitView(People(), 5000);
            Assert.Equal(new[] { "イチ", "ニ", "サン" }, Listed(vm));
            vm.GetLimitView(People(), 2);
            Assert.Equal(new[] { "イチ", "ニ" }, Listed(vm));

            vm.GetFindOpIdentifiNoLimitView(People(), 5000, 11);
            Assert.Equal(new[] { "イチ", "サン" }, Listed(vm));

            vm.GetFindBirthdayLimitView(People(), 5000, "19500101");
            Assert.Equal(new[] { "イチ", "ニ" }, Listed(vm));
            vm.GetFindBirthdayLimitView(People(), 1, "19500101");
            Assert.Equal(new[] { "イチ" }, Listed(vm));
            // 生年月日が空の登録があっても検索は続く
            List<ID_Datas> withEmptyBirthday = People();
            withEmptyBirthday[0].idData[0].Birthday = "";
            vm.GetFindBirthdayLimitView(withEmptyBirthday, 5000, "19500101");
            Assert.Equal(new[] { "ニ" }, Listed(vm));
        }

        [Fact]
        public void TrendImageIsWrittenForStoredResults()
        {
            var data = new AVE_2000PLUS_Data();
            data.StandardData = new PasesaMeasurementData();
            data.StandardData.Set(1, 0, 1, 1, 130, 85, 72, 24, 30, PasesaMeasurementData.ConvertDateTimeToTotalSeconds(DateTime.Now));
            var results = new List<UserResult_Data> { new UserResult_Data(data, "19700101") };

            Assert.True(new TrendGraphBmp().CreateGraphBmpTrend(results, 600, 480, 250, 0, 50, 0, 3, "過去6ヶ月分のトレンドグラフ表示", "Trend.png"));
            using (var image = System.Drawing.Image.FromFile(Support.CreateRelativePath("Trend.png")))
            {
                Assert.Equal(600, image.Width);
            }
        }
    }
}
