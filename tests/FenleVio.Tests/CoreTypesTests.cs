/*
 * Checks the core value wrappers and events. EnhancedType and BOOL raise OnChanged only when the
 * value really differs, and VoidEvent and VoidEventWithParam call their handlers unless the static
 * SuppressEvents switch is on. An options class built from these wrappers must also come back
 * whole through an XmlSerializer round trip.
 */
using System.IO;
using System.Xml.Serialization;
using Xunit;

// Events share the static VoidEvent.SuppressEvents switch, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenleVio.Tests
{
    public class CoreTypesTests
    {
        public enum Layout { Financial, Traditional }

        /// <summary>
        /// XmlSerializer writes public fields, so the three wrappers are saved; it ignores
        /// read-only fields, so Changed is not serialized.
        /// </summary>
        public class SavedOptions
        {
            public EnhancedType<int> Height = new EnhancedType<int>(300);
            public EnhancedType<Layout> StandardLayout = new EnhancedType<Layout>(Layout.Financial);
            public BOOL TopMost = new BOOL(false);
            public readonly VoidEvent Changed = new VoidEvent();
        }

        [Fact]
        public void OnChangedFiresOnlyOnARealChange()
        {
            EnhancedType<int> height = new EnhancedType<int>(300);
            int changes = 0;
            height.OnChanged.EventHandlers += () => changes++;

            // Assigning the value already held, 300, must not raise OnChanged.
            height.Value = 300;
            Assert.Equal(0, changes);
            height.Value = 400;
            Assert.Equal(1, changes);
            Assert.Equal(400, height.Value);

            BOOL loggedIn = new BOOL(false);
            loggedIn.OnChanged.EventHandlers += () => changes++;
            // Toggle flips false to true and raises the BOOL's own OnChanged, which adds to the
            // same counter and brings it to 2.
            loggedIn.Toggle();
            Assert.True(loggedIn == true);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void HandlersAreAddedRemovedAndSuppressed()
        {
            VoidEvent refresh = new VoidEvent();
            VoidEventWithParam<string> named = new VoidEventWithParam<string>();
            int calls = 0;
            string seen = null;
            VoidEvent.VoidDelegate handler = () => calls++;
            refresh.EventHandlers += handler;
            named.EventHandlers += value => seen = value;

            refresh.TriggerEvent();
            named.TriggerEvent("market");
            Assert.Equal(1, calls);
            Assert.Equal("market", seen);

            try
            {
                // SuppressEvents is static and is reset in finally; left on, every later event in
                // the test run would stay silent.
                VoidEvent.SuppressEvents = true;
                refresh.TriggerEvent();
                named.TriggerEvent("closed");
                Assert.Equal(1, calls);
                Assert.Equal("market", seen);
            }
            finally
            {
                VoidEvent.SuppressEvents = false;
            }

            // Removing the same delegate instance that was added detaches it, so the call count
            // stays at 1.
            refresh.EventHandlers -= handler;
            refresh.TriggerEvent();
            Assert.Equal(1, calls);
        }

        [Fact]
        public void OptionsSurviveAnXmlSaveAndLoad()
        {
            SavedOptions options = new SavedOptions();
            options.Height.Value = 520;
            options.StandardLayout.Value = Layout.Traditional;
            options.TopMost.Value = true;
            XmlSerializer serializer = new XmlSerializer(typeof(SavedOptions));
            StringWriter xml = new StringWriter();
            serializer.Serialize(xml, options);

            SavedOptions loaded = (SavedOptions)serializer.Deserialize(new StringReader(xml.ToString()));

            Assert.Equal(520, loaded.Height.Value);
            Assert.Equal(Layout.Traditional, loaded.StandardLayout.Value);
            // Passing TopMost straight to Assert.True uses BOOL's conversion to bool.
            Assert.True(loaded.TopMost);
        }
    }
}
