/*
 * Checks three framework helpers: text survives encryption and decryption and does not appear in
 * the encrypted form, a string array survives byte serialisation, and the semaphore times out when
 * it has no tickets but wakes once another thread releases one.
 */
using System;
using System.Threading;
using LANRIVEX;
using Xunit;

namespace Tests.Lanrivex
{
    public class RoundTripTests
    {
        [Fact]
        public void EncryptionRoundTripsAndHidesText()
        {
            var encryption = new LANRIVEXEncryption();
            string coded = encryption.Encrypt("Server=db;PWD=geheim");
            Assert.DoesNotContain("geheim", coded);
            Assert.Equal("Server=db;PWD=geheim", encryption.Decrypt(coded));
        }

        [Fact]
        public void SerialisationRoundTrips()
        {
            var bytes = LANRIVEXSerialisation.ParseObjectToBytes(new[] { "a", "b" });
            Assert.Equal(new[] { "a", "b" }, (string[])LANRIVEXSerialisation.ParseBytesToObject(bytes));
        }

        [Fact]
        public void SemaphoreTimesOutWithoutTicketAndWakesOnRelease()
        {
            // The semaphore starts with no tickets, so the first Acquire must time out after 50
            // ms. The other thread releases about 50 ms later, and the second Acquire has to
            // return true well within its 5000 ms limit.
            var semaphore = new LANRIVEX.Semaphore(0);
            Assert.False(semaphore.Acquire(50));
            new Thread(() => { Thread.Sleep(50); semaphore.Release(); }).Start();
            Assert.True(semaphore.Acquire(5000));
        }
    }
}
