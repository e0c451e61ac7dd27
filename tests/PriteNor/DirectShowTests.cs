using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DirectShowLib;
using PriteNor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The constructors of DSPlaybackGraph and DirectShowInterface create the sample grabber by COM
    /// activation, which aborts Mono; these tests run the rest, on graphs set up by GetInterfaces.
    /// </summary>
    public class DirectShowTests
    {
        /// <summary>
        /// Acts as its own media-type enumerator: EnumMediaTypes resets the cursor and returns this
        /// pin, so only one enumeration at a time can run on a pin.
        /// </summary>
        class Pin : IPin, IEnumMediaTypes
        {
            public PinInfo Info;
            public bool Disconnected;
            public Guid[] SubTypes = new Guid[0];
            /// <summary>
            /// Cursor into SubTypes for Next.
            /// </summary>
            int nextType;

            public int QueryPinInfo(out PinInfo pInfo) { pInfo = Info; return 0; }

            /// <summary>
            /// Records the call, so tests can check that the graph broke this pin's connection.
            /// </summary>
            public int Disconnect() { Disconnected = true; return 0; }

            public int EnumMediaTypes(out IEnumMediaTypes ppEnum) { nextType = 0; ppEnum = this; return 0; }

            public int Next(int cMediaTypes, AMMediaType[] ppMediaTypes, IntPtr pcFetched)
            {
                // Returns 1 (S_FALSE) once every subtype has been handed out, which ends the
                // caller's loop. Each call returns one type, whatever cMediaTypes asks for.
                if (nextType == SubTypes.Length) return 1;
                // Only subType is filled in; the rest of AMMediaType keeps its defaults, which is
                // enough for listing by subtype.
                ppMediaTypes[0] = new AMMediaType { subType = SubTypes[nextType++] };
                return 0;
            }
        }

        /// <summary>A filter with named pins, standing for one an installed codec would give.</summary>
        class Filter : IBaseFilter, IEnumPins
        {
            public readonly Pin[] Pins;
            readonly string name;
            int next;

            public Filter(string name, params string[] pins)
            {
                this.name = name;
                // Direction comes from the name: names starting with "in" become input pins and
                // all others output, so "Capture" and "out0" are outputs.
                Pins = pins.Select(pin => new Pin { Info = new PinInfo { name = pin, dir = pin.StartsWith("in") ? PinDirection.Input : PinDirection.Output } }).ToArray();
            }

            /// <summary>
            /// Uses the same self-enumerating pattern as Pin, with next as the cursor that EnumPins
            /// resets.
            /// </summary>
            public int EnumPins(out IEnumPins ppEnum) { next = 0; ppEnum = this; return 0; }

            public int Next(int cPins, IPin[] ppPins, IntPtr pcFetched)
            {
                if (next == Pins.Length) return 1;
                ppPins[0] = Pins[next++];
                return 0;
            }

            /// <summary>
            /// Returns only the name, which is what the find-by-name helpers compare.
            /// </summary>
            public int QueryFilterInfo(out FilterInfo pInfo) { pInfo = new FilterInfo { achName = name }; return 0; }
        }

        [Fact]
        public void PlaybackGraphConnectsTheUpstreamOutputToTheDownstreamInput()
        {
            // Skips the constructor; GetInterfaces has to run before anything that uses
            // graphBuilder.
            DSPlaybackGraph playback = (DSPlaybackGraph)FormatterServices.GetUninitializedObject(typeof(DSPlaybackGraph));
            playback.GetInterfaces();
            Filter source = new Filter("Source", "out0");
            Filter decoder = new Filter("Decoder", "in0", "out0");
            playback.graphBuilder.AddFilter(source, "Source");
            playback.graphBuilder.AddFilter(decoder, "Decoder");

            // ConnectFilters takes the downstream filter first and the upstream one second. The
            // graph must then hold exactly one connection, from source out0 to decoder in0.
            Assert.True(playback.ConnectFilters(decoder, source));
            Assert.Equal(new[] { source.Pins[0], decoder.Pins[0] }, ((FilterGraph)playback.graphBuilder).Connections.Select(c => new[] { c.Key, c.Value }).Single());
            using (Panel panel = new Panel())
            {
                Assert.True(playback.TieGraphToPanel(panel));
            }
            // Tearing down the stream must disconnect the source's output pin.
            Assert.True(playback.DestroyStreamConnection());
            Assert.True(source.Pins[0].Disconnected);
        }

        [Fact]
        public void GraphsSetUpAgainPreviewAndRunOnTheirNewGraph()
        {
            DSPlaybackGraph playback = (DSPlaybackGraph)FormatterServices.GetUninitializedObject(typeof(DSPlaybackGraph));
            playback.GetInterfaces();
            // suppliedVideoFilter is the source the render graph is built from: here a filter with
            // a single output pin.
            playback.suppliedVideoFilter = new Filter("Camera", "Capture");
            Assert.True(playback.BuildRenderGraph(null, null, false));
            playback.RunTheGraph();
            Assert.True(((FilterGraph)playback.graphBuilder).Running);

            // As DirectShowInterface.BuildRenderGraph renders the preview (its failure message box
            // would stop the run).
            DirectShowInterface capture = (DirectShowInterface)FormatterServices.GetUninitializedObject(typeof(DirectShowInterface));
            capture.GetInterfaces();
            Assert.Equal(0, capture.captureGraphBuilder.RenderStream(PinCategory.Preview, MediaType.Video, new Filter("Camera", "Capture"), null, null));
        }

        [Fact]
        public void DestroyingTheCaptureConnectionStopsTheGraphAndDisconnectsIt()
        {
            // The grabber stays in no graph, as the constructor leaves it.
            DirectShowInterface capture = (DirectShowInterface)FormatterServices.GetUninitializedObject(typeof(DirectShowInterface));
            capture.GetInterfaces();
            capture.grabberBaseFilter = new Filter("Grabber", "in0", "out0");
            Filter camera = new Filter("Camera", "Capture");
            capture.graphBuilder.AddFilter(camera, "Camera");
            capture.suppliedVideoFilter = camera;
            Assert.True(capture.BuildRenderGraph("USB Camera", null, false));
            // Started through mediaControl directly, so the teardown has a running graph to stop.
            capture.mediaControl.Run();

            // The teardown must stop the graph, disconnect the camera's pin and remove the camera
            // from the graph, so a later lookup by name finds nothing.
            Assert.True(capture.destroyStreamConnection());
            Assert.False(((FilterGraph)capture.graphBuilder).Running);
            Assert.True(camera.Pins[0].Disconnected);
            Assert.Null(DirectShowInterface.FindFilterAttachedToGraph(capture.graphBuilder, "Camera"));
        }

        [Fact]
        public void FiltersAndPinsAreFoundByName()
        {
            Filter decoder = new Filter("Mpeg4 Decoder DMO", "in0", "out0");
            FilterGraph graph = new FilterGraph();
            // The name given to AddFilter matches the filter's own name, which is what
            // FindFilterAttachedToGraph looks for.
            graph.AddFilter(decoder, "Mpeg4 Decoder DMO");

            // The device and legacy-filter lookups must return empty results rather than throw.
            Assert.Empty(DirectShowInterface.FindDevices(FilterCategory.VideoInputDevice));
            Assert.Empty(new GraphFilter(FilterCategory.LegacyAmFilterCategory, "AVI Decompressor").OutputPins);
            Assert.Equal(new[] { "in0" }, DirectShowInterface.FindFilterPins(decoder, PinDirection.Input));
            // GetPin returns the pin object itself, found by name, not a copy.
            Assert.Same(decoder.Pins[1], DirectShowInterface.GetPin(decoder, "out0"));
            Assert.Same(decoder, DirectShowInterface.FindFilterAttachedToGraph(graph, "Mpeg4 Decoder DMO"));
        }

        [Fact]
        public void PinMediaTypesAreListedByTheirSubtype()
        {
            // Two random subtypes; the helper must list them in enumeration order, as Guid
            // strings.
            Pin pin = new Pin { SubTypes = new[] { Guid.NewGuid(), Guid.NewGuid() } };
            Assert.Equal(pin.SubTypes.Select(type => type.ToString()), DirectShowInterface.FindSupportedPinMediaTypes(pin));
        }
    }
}
