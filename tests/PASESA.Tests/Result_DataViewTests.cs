using System.Linq;
using PASESA;
using Xunit;

namespace PASESA.Tests
{
    /// <summary>
    /// 測定データビューの期間の規則（BaseSet は WPF を呼ぶので DataBase に直接入れる）
    /// </summary>
    public class Result_DataViewTests
    {
        private static UserResult_Data Reading(ulong sec, bool deleted)
        {
            AVE_2000PLUS_Data data = new AVE_2000PLUS_Data();
            data.StandardData = new PasesaMeasurementData();
            data.StandardData.Set(0, 0, 0, 0, 120, 80, 70, 20, 25, sec);
            if (deleted)
            {
                data.StandardData.Del();
            }
            return new UserResult_Data(data, "19700101");
        }

        // 100, 200 は有効、300 は削除済み、400 が最新
        private static Result_DataView View()
        {
            Result_DataView view = new Result_DataView();
            view.DataBase.Add(Reading(100, false));
            view.DataBase.Add(Reading(200, false));
            view.DataBase.Add(Reading(300, true));
            view.DataBase.Add(Reading(400, false));
            return view;
        }

        private static ulong[] Secs(Result_DataView view)
        {
            return view.DataBaseLastTemp.Select(d => d.data.StandardData._Sec).ToArray();
        }

        [Fact]
        public void TrendWindow_AsOutputTrendJoinsThem_EndsAtNewestReading()
        {
            Result_DataView view = View();

            ulong dispSec = view.GetDataBaseLastDataSec();
            int count = view.BaseToLastTemp(dispSec, 0);

            Assert.Equal(400UL, dispSec);
            Assert.Equal(3, count);
            Assert.Equal(new ulong[] { 100, 200, 400 }, Secs(view));
            // 表示中の期間と DataLast はそのまま
            Assert.Equal(0UL, view.CurrSelectSec);
            Assert.Empty(view.DataLast);
        }

        [Fact]
        public void GetDataBaseLastDataSec_IsZeroWhenNewestIsDeletedOrNoneStored()
        {
            Result_DataView view = new Result_DataView();
            Assert.Equal(0UL, view.GetDataBaseLastDataSec());

            view.DataBase.Add(Reading(100, false));
            view.DataBase.Add(Reading(200, true));
            Assert.Equal(0UL, view.GetDataBaseLastDataSec());
        }

        [Fact]
        public void VascularAge_WithDataBaseEmptiedAndOlderReadingsLeft_IsTakenWithoutBirthday()
        {
            // BaseSet が空の DataBase を作っても DataLast には前の測定が残る
            Result_DataView view = new Result_DataView();
            view.DataLast.Add(Reading(100, false));
            view.DataLast.Add(Reading(200, false));

            ushort expected = (ushort)view.DataLast[1].data.StandardData.CalcVascularAge("", "120", "20");
            Assert.Equal(expected, view.VascularAge);
            Assert.Equal(expected, view.VascularAgePrev);
        }

        [Theory]
        [InlineData(0UL, 0UL, new ulong[] { 100, 200, 400 })]
        [InlineData(0UL, 200UL, new ulong[] { 200, 400 })]
        [InlineData(200UL, 100UL, new ulong[] { 100, 200 })]
        public void BaseToLastTemp_KeepsValidReadingsInsideInclusiveBounds(ulong selectSec, ulong pastSec, ulong[] expected)
        {
            Result_DataView view = View();

            Assert.Equal(expected.Length, view.BaseToLastTemp(selectSec, pastSec));
            Assert.Equal(expected, Secs(view));
        }
    }
}
