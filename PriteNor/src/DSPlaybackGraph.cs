/*
 * Wraps a DirectShow filter graph for playing a media file or previewing and recording a capture
 * device into a Windows Forms panel. The constructor or CreateViewGraphFromFile builds the graph,
 * and the control, seeking, window and event interfaces are all cast from that one graph object. A
 * file graph is a source filter chained through a configured filter list, ending in Render. A
 * capture graph uses externally supplied audio and video filters, optionally through compressor,
 * decoder and MP4 writer filters. TieGraphToPanel and RunTheGraph then show and start it, and
 * CloseInterfaces or DestroyStreamConnection tear it down.
 */
using System;
using DirectShowLib;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PriteNor {

public class DSPlaybackGraph : ISampleGrabberCB {
    public const int WM_GRAPHNOTIFY = 0x00008001;

    // Interfaces
    public IGraphBuilder graphBuilder;
    public ICaptureGraphBuilder2 captureGraphBuilder;
    public IMediaControl mediaControl;
    public IMediaSeeking mediaSeeking;
    public IVideoWindow videoWindow;
    public IMediaEventEx mediaEventEx;
    public IAMVideoControl videoControl;
    /// <summary>
    /// Filled by SaveSizeInfo from the sample grabber's connected format; GetInterfaces resets it
    /// to null.
    /// </summary>
    public VideoInfoHeader videoHeader;
    public IPin videoPin;
    public ISampleGrabber sampGrabber;
    public IBaseFilter grabberBaseFilter;

    // Video holders
    public int videoWidth;
    public int videoHeight;
    /// <summary>
    /// Bytes per row, computed in SaveSizeInfo as width times bytes per pixel.
    /// </summary>
    public int videoStride;

    /// <summary>
    /// Set by the caller before BuildRenderGraph, which reads both filters but never creates them.
    /// </summary>
    public IBaseFilter suppliedAudioFilter;
    public IBaseFilter suppliedVideoFilter;

    public string deviceName;
    public Guid inputDeviceType;
    /// <summary>
    /// Builds the graph at once, so the graph interfaces are usable right after construction
    /// without a separate setup call.
    /// </summary>
    public DSPlaybackGraph() {
        deviceName = "";
        inputDeviceType = FilterCategory.VideoInputDevice;

        videoWidth = 0;
        videoHeight = 0;
        videoStride = 0;
        suppliedAudioFilter = null;
        // Initial Set Up
        InitializeDirectShowInterface();
    }


    /// <summary>
    /// mediaControl, videoWindow, mediaSeeking and mediaEventEx are casts of the same graph object,
    /// not separate filters. SetFiltergraph makes the capture builder add its filters to this graph
    /// rather than creating its own.
    /// </summary>
    public void InitializeDirectShowInterface() {
        graphBuilder        = (IGraphBuilder) new FilterGraph();
        captureGraphBuilder = (ICaptureGraphBuilder2) new CaptureGraphBuilder2();

        mediaControl        = (IMediaControl)graphBuilder;
        captureGraphBuilder.SetFiltergraph(graphBuilder);

        Type comType        = null;
        comType             = Type.GetTypeFromCLSID(typeof(SampleGrabber).GUID);
        sampGrabber         = (ISampleGrabber)Activator.CreateInstance(comType);
        grabberBaseFilter   = (IBaseFilter)sampGrabber;

        videoWindow         = (IVideoWindow) graphBuilder;
        mediaSeeking        = (IMediaSeeking) graphBuilder;
        mediaEventEx        = (IMediaEventEx) graphBuilder;
    }

    /// <summary>
    /// The interfaces cast from graphBuilder are only nulled, because releasing graphBuilder
    /// releases the one object behind them all. Any exception is swallowed, so fields after the
    /// failing step keep their values.
    /// </summary>
    public void CloseInterfaces() {
        try {
            if(mediaControl != null) {
                mediaControl.Stop();
                mediaControl = null;
            }

            if(mediaSeeking != null) {
                mediaSeeking = null;
            }

            if(videoWindow != null) {
                // Hides the video window and detaches it from its owner before release, so the
                // owning panel no longer hosts it.
                videoWindow.put_Visible(OABool.False);
                videoWindow.put_Owner(IntPtr.Zero);
                videoWindow = null;
            }

            if(sampGrabber != null) {
                Marshal.ReleaseComObject(sampGrabber);
            }
            sampGrabber = null;


            if(captureGraphBuilder != null) {
                Marshal.ReleaseComObject(captureGraphBuilder);
            }
            captureGraphBuilder = null;


            if(graphBuilder != null) {
                Marshal.ReleaseComObject(graphBuilder);
            }
            graphBuilder = null;

        }
        catch(Exception e) {
        }
    }

    /// <summary>
    /// Makes the graph's video window a clipped child of the panel, sized from (0,0) to the panel's
    /// current width and height. Returns false on any failed HRESULT instead of throwing.
    /// </summary>
    public   bool TieGraphToPanel(Panel panel) {
        int hr = 0;
        try {
            hr = videoWindow.put_Owner(panel.Handle);
            DsError.ThrowExceptionForHR(hr);

            hr = videoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipChildren);
            DsError.ThrowExceptionForHR(hr);

            // Sizing is fixed at call time; a later panel resize does not move the video.
            hr = videoWindow.SetWindowPosition(0,0, panel.Width, panel.Height);
            hr = videoWindow.put_Visible(OABool.True);
            DsError.ThrowExceptionForHR(hr);

        }
        catch(Exception e) {
            return false;
        }
        return true;
    }


    public   bool RunTheGraph() {
        try {
            // Resets playback to normal speed (1.0) before running.
            mediaSeeking.SetRate(1.0);
            int hr  = mediaControl.Run();
            CheckHrForErrors(hr, null);
        }
        catch(Exception e) {
            return false;
        }
        return true;
    }

    public   void PauseTheGraph()
    {
        mediaControl.Pause();
    }

    // Add an Error Checking Method
    public   void CheckHrForErrors(int hr, string errorMessage) {
        if(hr < 0 && errorMessage != null) {
            MessageBox.Show(errorMessage);
        }
        DsError.ThrowExceptionForHR(hr);
    }

    /// <summary>
    /// Looks up a filter by name in the legacy filter category, adds it to the graph under that
    /// name, and loads the file through its IFileSourceFilter interface. Returns null on any
    /// failure, including a filter that lacks that interface.
    /// </summary>
    public  IBaseFilter AddSourceFileToGraph(string sourceFilterTitle, string filePath) {
        int hr = 0;
        try {
            IBaseFilter sourceFilter = DirectShowInterface.CreateFilterForCaptureDevice(FilterCategory.LegacyAmFilterCategory, sourceFilterTitle);
            hr =  this.graphBuilder.AddFilter(sourceFilter, sourceFilterTitle);
            CheckHrForErrors(hr, null);

            IFileSourceFilter fsfile = sourceFilter as IFileSourceFilter;
            if (fsfile == null) {
                // A forced failure code, so the missing interface leaves through the catch and
                // returns null.
                CheckHrForErrors(-1, null);
            }
            hr = fsfile.Load(filePath, null);
            CheckHrForErrors(hr, null);
    

            return sourceFilter;
        }
        catch(Exception e) {
        }
        return null;
    }

    /// <summary>
    /// outputFilter is the upstream filter and inputFilter the downstream one. Each input pin of
    /// inputFilter is tried against each output pin of outputFilter, and the first ConnectDirect
    /// that succeeds ends the search with true. For example, with inputs [A] and outputs [X, Y], X
    /// to A is tried first, then Y to A. If no pair connects, or either filter has no pins, it
    /// returns false.
    /// </summary>
    public   bool ConnectFilters(IBaseFilter inputFilter, IBaseFilter outputFilter) {

        List<String> inputPins;
        List<String> outputPins;
        int hr = 0;

        inputPins   = DirectShowInterface.FindFilterPins(inputFilter, PinDirection.Input);
        outputPins  = DirectShowInterface.FindFilterPins(outputFilter, PinDirection.Output);

        foreach(string inPin in inputPins) {
            foreach(string outPin in outputPins) {
                try {
                    hr = this.graphBuilder.ConnectDirect(DirectShowInterface.GetPin(outputFilter, outPin),
                        DirectShowInterface.GetPin(inputFilter,  inPin), null);
                    this.CheckHrForErrors(hr, null);
                }

                catch(Exception e) {
                    continue;
                }
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Discards the current graph and builds a new one from the file's configured filter list. The
    /// first entry becomes the file source, and each later entry is created, added and connected
    /// downstream of the previous one. Render then completes the graph from the last filter's first
    /// listed output pin. An empty list, a filter that can't be created or connected, or any
    /// exception inside gives false; only exceptions outside the inner block are shown in a message
    /// box.
    /// </summary>
    public   bool CreateViewGraphFromFile(string filePath) {
        try {
            CloseInterfaces();
            this.InitializeDirectShowInterface();

            VolumeUtilities vUtil = HDUtilities.UtilityForFile(filePath);

            List<GraphFilter> filters = vUtil.FiltersForVideoPlayback();
            
            List<GraphFilter> audioFilters = vUtil.FiltersForAudioPlayback();

            if(filters.Count < 1) {
                return false;
            }

            int index = 0 ;
            int hr;
            IBaseFilter currFilter = null;

            GraphFilter lastFilter = null;
            try {
                foreach(GraphFilter filt in filters) {
                    // The first entry is loaded with the file itself; later entries are ordinary
                    // filters found by category and name.
                    if(index == 0) {
                        currFilter = this.AddSourceFileToGraph(filt.FilterName, filePath);
                    }

                    else {
                        IBaseFilter tempFilter = DirectShowInterface.CreateFilterForCaptureDevice(filt.DeviceType, filt.FilterName);
                        if(tempFilter == null) {
                            return false;
                        }

                        hr =  graphBuilder.AddFilter(tempFilter, filt.FilterName);
                        CheckHrForErrors(hr, null);

                        // The new filter is downstream, so currFilter's output pins feed its input
                        // pins.
                        if(!ConnectFilters(tempFilter, currFilter)) {
                            return false;
                        }

                        currFilter = tempFilter;
                    }

                    lastFilter = filt;
                    if(currFilter == null) {
                        return false;
                    }
                    index++;
                }

                // lastFilter is the list entry that produced currFilter, so its pin name belongs
                // to that filter.
                hr = graphBuilder.Render(DirectShowInterface.GetPin(currFilter, lastFilter.OutputPins[0]));
                CheckHrForErrors(hr, null);
            }
            catch(Exception e) {
                return false;
            }
            return true;
        }
        catch(Exception e) {
            MessageBox.Show(e.ToString());
        }
        return false;
    }

    /// <summary>
    /// Requires suppliedVideoFilter to be set; suppliedAudioFilter is optional. Preview is always
    /// rendered. With a non-null outputFile, the capture stream goes through a named MPEG-4
    /// compressor into a decoder DMO, and then into an MP4 writer writing outputFile, with audio
    /// added when requested and available. Any failed HRESULT returns false and leaves the filters
    /// added so far in the graph.
    /// </summary>
    public   bool BuildRenderGraph(string videoInputSource, string outputFile, bool recordAudio) {
        try {

            // The two null arguments leave the intermediate filter and the sink to the capture
            // builder, which picks default renderers for preview.
            int hr = captureGraphBuilder.RenderStream(PinCategory.Preview, MediaType.Video, suppliedVideoFilter, null, null);
            DsError.ThrowExceptionForHR(hr);

            if(outputFile != null) { 

                IBaseFilter mpeg4Filter = DirectShowInterface.CreateFilterForCaptureDevice(FilterCategory.VideoCompressorCategory, "Microsoft MPEG-4  VKI  Codec V1");
                hr          = graphBuilder.AddFilter(mpeg4Filter, "Mpeg 4 Filter");
                DsError.ThrowExceptionForHR(hr);

                hr = captureGraphBuilder.RenderStream(PinCategory.Capture, MediaType.Video, suppliedVideoFilter, null, mpeg4Filter);
                DsError.ThrowExceptionForHR(hr);

                IBaseFilter mpegDecoder = DirectShowInterface.CreateFilterForCaptureDevice(FilterCategory.LegacyAmFilterCategory,
                    "Mpeg4 Decoder DMO");
                hr   = graphBuilder.AddFilter(mpegDecoder, "Mpeg4 Decoder DMO");
                DsError.ThrowExceptionForHR(hr);

                // Pin names are passed as literal strings, so these steps fail if the filters name
                // their pins differently.
                IPin mpeg4Output    = DirectShowInterface.GetPin(mpeg4Filter, "Output");
                IPin mpeg4In        = DirectShowInterface.GetPin(mpegDecoder, "in0");

                hr = this.graphBuilder.ConnectDirect(mpeg4Output, mpeg4In, null);
                DsError.ThrowExceptionForHR(hr);



                IBaseFilter videowriter = DirectShowInterface.CreateFilterForCaptureDevice(FilterCategory.LegacyAmFilterCategory, "MP4 Writer");
                hr          = graphBuilder.AddFilter(videowriter, "MP4 Writer");
                DsError.ThrowExceptionForHR(hr);

                IFileSinkFilter vidSink = videowriter as IFileSinkFilter;

                if(vidSink == null) {
                    DsError.ThrowExceptionForHR(-1);
                }

                hr = vidSink.SetFileName(outputFile, null);
                DsError.ThrowExceptionForHR(hr);

                hr  = this.graphBuilder.ConnectDirect(DirectShowInterface.GetPin(mpegDecoder, "out0"), DirectShowInterface.GetPin(videowriter, "Video"), null);
                DsError.ThrowExceptionForHR(hr);

                if(recordAudio && suppliedAudioFilter != null) {
                    hr = this.graphBuilder.ConnectDirect(DirectShowInterface.GetPin(suppliedAudioFilter, "Capture"), DirectShowInterface.GetPin(videowriter, "Audio"), null);
                    DsError.ThrowExceptionForHR(hr);
                }
            }
        }
        catch(Exception E) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Requests 24-bit RGB video with a VideoInfo format, so SaveSizeInfo's VideoInfoHeader read
    /// matches what the grabber accepts.
    /// </summary>
    void ConfigureSampleGrabber(ISampleGrabber sampGrabber) {
        int hr;
        AMMediaType media = new AMMediaType();
        media.majorType = MediaType.Video;
        media.subType   = MediaSubType.RGB24;
        media.formatType = FormatType.VideoInfo;
        hr              = sampGrabber.SetMediaType(media);
        DsError.ThrowExceptionForHR(hr);
    }

    /// <summary>
    /// Prefers the device's still-image pin and falls back to its preview pin. videoPin stays null
    /// if neither exists.
    /// </summary>
    public  void buildInputPin(IBaseFilter capFilter) {
        this.videoPin  = DsFindPin.ByCategory(capFilter, PinCategory.Still, 0);
        if(videoPin == null) {
            this.videoPin = DsFindPin.ByCategory(capFilter, PinCategory.Preview, 0);
        }
    }

    /// <summary>
    /// Needs the grabber to be connected already. On any failure the size fields keep their
    /// previous values, and the media type is freed in either case.
    /// </summary>
    void SaveSizeInfo(ISampleGrabber sampGrabber) {
        int hr;
        AMMediaType media = new AMMediaType();
        try {
            hr = sampGrabber.GetConnectedMediaType(media);
            DsError.ThrowExceptionForHR(hr);

            if((media.formatType != FormatType.VideoInfo)	||
               (media.formatPtr == IntPtr.Zero))
                throw new NotSupportedException("Unknown Grabber Media Format");

            // Marshal VideoInfoHeader struct
            videoHeader             = (VideoInfoHeader) Marshal.PtrToStructure(media.formatPtr, typeof(VideoInfoHeader));
            this.videoWidth         = videoHeader.BmiHeader.Width;
            this.videoHeight        = videoHeader.BmiHeader.Height;
            // Example: width 640 at 24 bits per pixel gives 640 × 24/8 = 1920 bytes per row. No
            // row padding is added.
            this.videoStride        = videoWidth * (videoHeader.BmiHeader.BitCount/8);
        }
        catch(Exception E) {   }


        DsUtils.FreeAMMediaType(media);
        media = null;
    }

    /// <summary>
    /// Stops the graph, takes only the first filter the enumerator returns, removes it from the
    /// graph, and then disconnects that filter's first pin. An empty graph leaves a null entry,
    /// which throws and returns false.
    /// </summary>
    public   bool DestroyStreamConnection() {
        try {
            mediaControl.Stop();

            IEnumFilters pEnumFilters;
            graphBuilder.EnumFilters(out pEnumFilters);

            IntPtr fetched = IntPtr.Zero;
            IBaseFilter[] pFilter = new IBaseFilter[1];

            // The zero pointer means the fetched count is not reported back.
            pEnumFilters.Next(1, pFilter, fetched);

            IBaseFilter baseFilter = pFilter.ElementAt(0);
            graphBuilder.RemoveFilter(baseFilter);

            IEnumPins pEnumPins;
            IPin[] pPins = new IPin[1];
            baseFilter.EnumPins(out pEnumPins);

            pEnumPins.Next(1, pPins, fetched);
            IPin basePin = pPins.ElementAt(0);

            basePin.Disconnect();
            return true;
        }
        catch(Exception e) {}
        return false;

    }

    // Empty Variables....
    public   void EmptyVars() {
        this.graphBuilder                   = null;
        this.captureGraphBuilder            = null;
        this.mediaControl                   = null;
        this.videoWindow                    = null;
        this.mediaEventEx                   = null;
    }

    // Re-Initializes instances
    public   void GetInterfaces() {
        try {
            this.graphBuilder           = (IGraphBuilder) new FilterGraph();
            this.captureGraphBuilder    = (ICaptureGraphBuilder2) new CaptureGraphBuilder2();
            this.captureGraphBuilder.SetFiltergraph(this.graphBuilder);

            this.mediaControl           = (IMediaControl) this.graphBuilder;
            this.mediaSeeking           = (IMediaSeeking) this.graphBuilder;
            this.videoWindow            = (IVideoWindow) this.graphBuilder;
            this.mediaEventEx           = (IMediaEventEx) this.graphBuilder;

            this.videoControl           = null;
            this.videoHeader            = null;
            this.videoPin               = null;

        }
        catch(Exception e) {}
    }

    /// <summary>
    /// Both grabber callbacks accept every sample and do nothing with it. Returning 0 (S_OK) lets
    /// streaming continue.
    /// </summary>
    int ISampleGrabberCB.SampleCB(double SampleTime, IMediaSample pSample) {
        return 0;
    }

    int ISampleGrabberCB.BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen) {
        return 0;
    }
    
}

}
