using System;
using System.Reflection;
using Dravolia.Client.Common.DataProtection;
using Dravolia.Client.Common.Windows.DeviceDetails;
using Xunit;

namespace Dravolia.Client.Common.Tests
{
    public class DataProtectionTests
    {
        [Fact]
        public void EncryptedVault_SavesLoadsAndDeletesAll()
        {
            // A fresh resource name for each run keeps vault entries left by earlier runs out of
            // HasData.
            var resource = "dravolia-tests-" + Guid.NewGuid();
            var protection = new EncryptedDataProtection("entropy", new VaultDataPersister(resource));

            protection.Save("token", "secret value");
            protection.Save("token", "replaced");
            protection.Save("other", "x");

            Assert.True(protection.HasData());
            // A second instance over the same resource reads "replaced", so saving under an
            // existing key overwrites the earlier value.
            Assert.Equal("replaced", new EncryptedDataProtection("entropy", new VaultDataPersister(resource)).Load("token"));
            Assert.Null(protection.Load("missing"));
            // Data saved with one entropy cannot be read with another: Load throws rather than
            // returning null.
            Assert.Throws<DataProtectionException>(() => new EncryptedDataProtection("other entropy", new VaultDataPersister(resource)).Load("token"));

            protection.DeleteAll();

            Assert.False(protection.HasData());
            Assert.Null(protection.Load("token"));
        }

        [Fact]
        public void ComputerId_IsStableForThisMachine()
        {
            var id = ComputerIdProvider.Instance.GetId();
            // Overwrites the static cached id, so the second provider has to compute it again.
            // Equality then shows the id comes from the machine itself.
            typeof(ComputerIdProvider).GetField("computerId", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);

            Assert.False(string.IsNullOrWhiteSpace(id));
            Assert.Equal(id, new ComputerIdProvider().GetId());
        }
    }
}
