/*
 * Debug form that checks whether SimpleStorage values survive an app exit and whether large values
 * can be stored. It shows the last saved "TestValue" and offers a text that defaults to the
 * current time. Store and exit writes that text and ends the process after the entered delay, so
 * the next launch shows whether the value persisted. Further buttons delete both test keys or
 * write a 4M-character string.
 */
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;
using PerpetualEngine;
using PerpetualEngine.Storage;
using Pflanzenbau.AppReview;
using System;

namespace Pflanzenbau.Settings
{
    public class TestSimpleStorageForm : Form
    {
        const string LongValuekey = "LongValue";
        /// <summary>
        /// This is a property, so every access calls EditGroup again instead of holding one
        /// instance.
        /// </summary>
        SimpleStorage storage => SimpleStorage.EditGroup("TestStorage");

        public TestSimpleStorageForm() : base("Test Simple Storage")
        {
            var oldValue = new LabelItem("Alter Wert"){Summary = storage.Get("TestValue", "No saved value")};
            Add(oldValue);

            var value = new TextItem("Value") { Value = DateTime.Now.ToString() };
            Add(value);

            var delay = new DoubleEntryItem("Time to exit", 5.2);
            Add(delay);

            var deleteStorage = new ButtonItem("Delete Storage");

            deleteStorage.Tapped += () =>
            {
                storage.Delete("TestValue");
                storage.Delete(LongValuekey);
            };

            Add(deleteStorage);

            var storeAndExit = new ButtonItem("Store and exit");

            storeAndExit.Tapped += async () =>
            {
                storage.Put("TestValue", value.Value);
                Console.WriteLine($"    Store Value '{value.Value}' and exit");
                // Waits the entered number of seconds, 5.2 by default, between the write and the
                // exit.
                await TimeSpan.FromSeconds(delay.Value);
                Environment.Exit(0);
            };
            Add(storeAndExit);
            
            AddSpacing();
            
            Add(new ButtonItem("Write 4M long value", TestLongValues));
        }
        
        /// <summary>
        /// 4 × 1024 × 1024 = 4,194,304 asterisks, built anew on each access.
        /// </summary>
        string LongString => new String('*', 1024 * 1024 * 4);
        
        async void TestLongValues()
        {
            // The first length shows what an earlier run left (0 when nothing is stored), and the
            // second is the length read back after this write.
            var message = $"Länge gespeicherter Wert: {storage.Get(LongValuekey, "").Length}";
            storage.Put(LongValuekey, LongString);
            message += $"\nLänge des neu gespeicherten Wertes: {storage.Get(LongValuekey, "").Length}";
            
            await SharedApp.Screen.ShowAlertMessage("Test", message).Confirmed();
        }
    }
}
