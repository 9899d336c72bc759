using System;
using System.Collections.Generic;
using System.IO;
using PASESA;
using Xunit;

namespace PASESA.Tests
{
    /// <summary>
    /// 装置の行形式の受信から保存まで（ScenarioOwner と同じく DeviceReceiver.Store で保存）
    /// </summary>
    public class DeviceReceiverTests : IDisposable
    {
        private const string Measurement =
            "M,1,128,82,68,25,31\r\n" +
            "W,1,0,120,3000\r\n" +
            "W,1,10,-35,3010\r\n" +
            "W,2,0,5,2990\r\n" +
            "W,3,0,-2,2980\r\n" +
            "E\r\n";

        public DeviceReceiverTests()
        {
            TestFolder.Clean();
        }

        public void Dispose()
        {
            TestFolder.Clean();
        }

        /// <summary>
        /// 受信した測定を、ScenarioOwner と同じ手順で選択中のIDに保存する
        /// </summary>
        private static Result_DataOwner Receive(string lines, PASESA_ViewModel view)
        {
            Result_DataOwner owner = new Result_DataOwner();
            owner.LoadAll();
            DeviceReceiver receiver = new DeviceReceiver(raw => Assert.Equal(0, DeviceReceiver.Store(owner, view, raw)));
            receiver.Receive(new StringReader(lines));
            return owner;
        }

        [Fact]
        public void MeasurementIsStoredUnderChosenId()
        {
            PASESA_ViewModel view = new PASESA_ViewModel(0);
            view.SetID_Data(new ID_Data { AssignedServerNo = 1, UserPrimaryKey = 5, ServerPrimaryKey = (1UL << 32) | 5 });

            Result_DataOwner owner = Receive(Measurement, view);

            List<AVE_2000PLUS_Data> list = owner.GetItem((1UL << 32) | 5);
            AVE_2000PLUS_Data data = Assert.Single(list);
            Assert.Equal(new ushort[] { 1, 128, 82, 68, 25, 31 }, new ushort[] { data.StandardData.ModelType, data.StandardData.SystolicBloodPressure,
                data.StandardData.DiastolicPressure, data.StandardData.Pulse, data.StandardData.Avi, data.StandardData.Api });
            Assert.Equal(2, data.gPILs.Count);
            Assert.Equal(10u, data.gPILs[1].Timestamp);
            Assert.Equal(-35, data.gPILs[1].Cpp);
            Assert.Equal((ushort)3010, data.gPILs[1].CPbase);
            Assert.Single(data.gdPLs);
            Assert.Equal(-2, Assert.Single(data.g2PIL).Cpp);
        }

        [Fact]
        public void MeasurementWithoutChosenIdIsStoredUnderGuest()
        {
            PASESA_ViewModel view = new PASESA_ViewModel(0);
            view.Clear();

            Result_DataOwner owner = Receive(Measurement, view);

            AVE_2000PLUS_Data data = Assert.Single(owner.GetItem(0));
            Assert.Equal(0u, data.StandardData.AssignedServerNo);
            Assert.Equal(0u, data.StandardData.UserPrimaryKey);
        }

        [Fact]
        public void MalformedMeasurementStoresNothing()
        {
            PASESA_ViewModel view = new PASESA_ViewModel(0);

            Result_DataOwner owner = Receive(Measurement.Replace("W,2,0,5,2990", "W,2,0,x,2990"), view);

            Assert.Null(owner.GetItem(0));
            Assert.Equal(0, owner.GetItemUserCount());
        }
    }
}
