using System;
using System.Linq;
using Xunit;
using PASESA;

namespace PASESA.Tests
{
    public class StoreTests : IDisposable
    {
        public StoreTests()
        {
            TestFolder.Clean();
        }

        public void Dispose()
        {
            TestFolder.Clean();
        }

        internal static ID_Data Register(ID_DataOwner owner, string name)
        {
            Assert.Equal(0, owner.DataCon.AddUserSave(1, "19800102", name, 123, "LABEL1"));
            owner.SaveAll();
            return owner.DataCon.Datas.SelectMany(d => d.idData).Single(d => d.UserName == name);
        }

        [Fact]
        public void RegisteredIdIsFoundAfterReloadAndTwinIsRefused()
        {
            var owner = new ID_DataOwner();
            owner.LoadAll();
            Register(owner, "ヤマダタロウ");

            var reloaded = new ID_DataOwner();
            Assert.True(reloaded.LoadAll());
            ID_Data id = Assert.Single(reloaded.DataCon.Datas.SelectMany(d => d.idData));
            Assert.Equal("ヤマダタロウ", id.UserName);
            Assert.Equal("19800102", id.Birthday);
            Assert.Equal((ulong)123, id.OpIdentifiNo);
            Assert.NotEqual((ulong)0, id.ServerPrimaryKey);

            Assert.NotEqual(0, reloaded.DataCon.AddUserSave(1, "19800102", "ヤマダタロウ", 456, ""));
        }

        [Fact]
        public void MeasurementComesBackAfterReloadAndDelSaveMarksItDeleted()
        {
            var ids = new ID_DataOwner();
            ids.LoadAll();
            ID_Data id = Register(ids, "サトウハナコ");

            var raw = new RawData { ModelType = 1, SystolicBloodPressure = 128, DiastolicPressure = 82, Pulse = 70, Avi = 22, Api = 27 };
            raw.gPILs.Add(new CPil { Timestamp = 10, Cpp = 300, CPbase = 80 });
            var results = new Result_DataOwner();
            results.LoadAll();
            Assert.Equal(0, results.AddDataSave(raw, id));

            var reloaded = new Result_DataOwner();
            Assert.True(reloaded.LoadAll());
            AVE_2000PLUS_Data data = Assert.Single(reloaded.GetItem(id.ServerPrimaryKey));
            Assert.Equal(128, data.StandardData.SystolicBloodPressure);
            Assert.Equal(27, data.StandardData.Api);
            Assert.Equal(1, data.StandardData.Status);
            Assert.Equal(300, Assert.Single(data.gPILs).Cpp);

            Assert.True(reloaded.DelSave(id.ServerPrimaryKey, data.StandardData._Sec));
            Assert.Equal(2, reloaded.GetItem(id.ServerPrimaryKey)[0].StandardData.Status);
        }

        [Fact]
        public void DeviceSettingIsSavedAndReadAtTheNextStart()
        {
            var first = new PASESA_ViewModel(0);
            first.curr_DeviceSetting.HospitalName = "中央病院";
            first.curr_DeviceSetting.AutoPrintDoctor = true;
            Assert.True(SettingLoader.SettingLoader_DeviceSetting.Save(SettingLoader.SettingLoader_Base.CAKEY, "DeviceSetting.bin", first.curr_DeviceSetting));

            var next = new PASESA_ViewModel(0);
            Assert.Equal("中央病院", next.curr_DeviceSetting.HospitalName);
            Assert.True(next.curr_DeviceSetting.AutoPrintDoctor);
        }
    }
}
