using System;
using System.Linq;
using Xunit;

namespace PASESA.Tests
{
    /// <summary>
    /// ID画面（検索・登録）の下にある処理：編集、削除、登録上限
    /// </summary>
    public class ID_ScreensTests : IDisposable
    {
        public ID_ScreensTests()
        {
            TestFolder.Clean();
        }

        public void Dispose()
        {
            TestFolder.Clean();
        }

        [Fact]
        public void EditSave_ChangesStoredPerson()
        {
            ID_DataOwner owner = new ID_DataOwner();
            owner.LoadAll();
            Assert.Equal(0, owner.DataCon.AddUserSave(1, "19800101", "ヤマダタロウ", 123, ""));
            UInt64 key = owner.DataCon.Datas[0].idData[0].ServerPrimaryKey;

            Assert.True(owner.DataCon.EditSave(key, 2, "19810202", "ヤマダハナコ", 456, ""));

            ID_DataOwner reloaded = new ID_DataOwner();
            reloaded.LoadAll();
            ID_Data person = Assert.Single(reloaded.DataCon.Datas.SelectMany(block => block.idData));
            Assert.Equal(key, person.ServerPrimaryKey);
            Assert.Equal("ヤマダハナコ", person.UserName);
            Assert.Equal("19810202", person.Birthday);
            Assert.Equal((ushort)2, person.Sex);
            Assert.Equal((UInt64)456, person.OpIdentifiNo);
        }

        [Fact]
        public void DelSave_ThenReload_GetLimitViewNoLongerListsPerson()
        {
            ID_DataOwner owner = new ID_DataOwner();
            owner.LoadAll();
            owner.DataCon.AddUserSave(1, "19800101", "ヤマダタロウ", 0, "");
            owner.DataCon.AddUserSave(2, "19900101", "サトウハナコ", 0, "");
            PASESA_ViewModel view = new PASESA_ViewModel(0);
            view.GetLimitView(owner.DataCon.Datas, 5000);
            ID_Data chosen = view.curr_IDListView.idDataView.First(data => data.UserName == "ヤマダタロウ");

            Assert.True(owner.DataCon.DelSave(chosen.ServerPrimaryKey));
            owner.LoadAll();
            view.GetLimitView(owner.DataCon.Datas, 5000);

            Assert.Equal(new[] { "サトウハナコ" }, view.curr_IDListView.idDataView.Select(data => data.UserName));
        }

        [Fact]
        public void AddUserSave_BlockFull_ReturnsMinus2()
        {
            ID_Collector collector = new ID_Collector();
            collector.AddBlock(1, 1, 1);
            Assert.Equal(0, collector.AddUserSave(1, "19800101", "ヤマダタロウ", 0, ""));

            Assert.Equal(-2, collector.AddUserSave(2, "19900101", "サトウハナコ", 0, ""));
        }
    }
}
