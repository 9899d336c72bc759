using System;
using System.IO;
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

        private static RawData Raw(ushort systolic)
        {
            var raw = new RawData { ModelType = 1, SystolicBloodPressure = systolic, DiastolicPressure = 82, Pulse = 70, Avi = 22, Api = 27 };
            raw.gPILs.Add(new CPil { Timestamp = 10, Cpp = 300, CPbase = 80 });
            return raw;
        }

        private static ID_Data RegisterWithOneResult(out Result_DataOwner results)
        {
            var ids = new ID_DataOwner();
            ids.LoadAll();
            ID_Data id = Register(ids, "サトウハナコ");
            results = new Result_DataOwner();
            results.LoadAll();
            Assert.Equal(0, results.AddDataSave(Raw(128), id));
            return id;
        }

        [Fact]
        public void RebuildSkipsDamagedFilesAndKeepsTheRest()
        {
            Result_DataOwner results;
            ID_Data id = RegisterWithOneResult(out results);
            // 読めないファイルは索引の件数とも合わないので、読み込みのたびに作り直しになる
            File.WriteAllText(Support.CreateDir("DATA\\ID") + "damaged.ID19V1BIN", "damaged");
            File.WriteAllText(Support.CreateDir("DATA\\RESULT") + "damaged.DATA19V1BIN", "damaged");

            var reloadedIds = new ID_DataOwner();
            Assert.True(reloadedIds.LoadAll());
            Assert.Equal("サトウハナコ", Assert.Single(reloadedIds.DataCon.Datas.SelectMany(d => d.idData)).UserName);
            var reloaded = new Result_DataOwner();
            Assert.True(reloaded.LoadAll());
            Assert.Equal(128, Assert.Single(reloaded.GetItem(id.ServerPrimaryKey)).StandardData.SystolicBloodPressure);
        }

        [Fact]
        public void ResultIsNotAddedOverAPersonsFileThatFailsToLoad()
        {
            Result_DataOwner results;
            ID_Data id = RegisterWithOneResult(out results);
            string path = Support.CreateDir("DATA\\RESULT") + string.Format("{0:X8}_{1:X8}.DATA19V1BIN", id.AssignedServerNo, id.UserPrimaryKey);
            File.WriteAllText(path, "damaged");

            Assert.NotEqual(0, results.AddDataSave(Raw(136), id));
            Assert.Equal("damaged", File.ReadAllText(path));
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
