// Stand-in for the DirectShowLib library (the .NET wrapper of Windows DirectShow), which is not
// served here and whose COM objects do not exist off Windows. It holds only the types and members
// that PriteNor's DSPlaybackGraph, DirectShowInterface, GraphFilter and GoProUtilities use. Its
// filter graph keeps the filters and connections it is given (a connection whose pins face the
// wrong way is refused, as DirectShow does) and whether it runs, its device list is empty (no
// capture devices or codecs are installed), and DsError.ThrowExceptionForHR throws for a negative
// HRESULT. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    public enum PinDirection { Input, Output }

    public enum OABool { False = 0, True = -1 }

    [Flags]
    public enum WindowStyle { ClipChildren = 0x02000000, Child = 0x40000000 }

    public struct PinInfo
    {
        public PinDirection dir;
        public string name;
    }

    public struct FilterInfo
    {
        public string achName;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DsRect
    {
        public int left, top, right, bottom;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int ImageSize;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
    }

    /// <summary>
    /// Laid out like VIDEOINFOHEADER, so a format block can be read with Marshal.PtrToStructure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public DsRect SrcRect;
        public DsRect TargetRect;
        public int BitRate;
        public int BitErrorRate;
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader;
    }

    public class AMMediaType
    {
        public Guid majorType;
        public Guid subType;
        public Guid formatType;
        public IntPtr formatPtr;
    }

    public static class FilterCategory
    {
        public static readonly Guid LegacyAmFilterCategory = new Guid("083863F1-70DE-11d0-BD40-00A0C911CE86");
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
        public static readonly Guid VideoCompressorCategory = new Guid("33D9A760-90C8-11d0-BD43-00A0C911CE86");
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("fb6c4281-0353-11d1-905f-0000c0cc16ba");
        public static readonly Guid Preview = new Guid("fb6c4282-0353-11d1-905f-0000c0cc16ba");
        public static readonly Guid Still = new Guid("fb6c428a-0353-11d1-905f-0000c0cc16ba");
    }

    public static class MediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
    }

    public static class MediaSubType
    {
        public static readonly Guid RGB24 = new Guid("e436eb7d-524f-11ce-9f53-0020af0ba770");
    }

    public static class FormatType
    {
        public static readonly Guid VideoInfo = new Guid("05589f80-c356-11ce-bf01-00aa0055595a");
    }

    public interface IMediaSample { }

    public interface IMediaEventEx { }

    public interface IAMVideoControl { }

    public interface IEnumPins
    {
        int Next(int cPins, IPin[] ppPins, IntPtr pcFetched);
    }

    public interface IEnumFilters
    {
        int Next(int cFilters, IBaseFilter[] ppFilter, IntPtr pcFetched);
    }

    public interface IEnumMediaTypes
    {
        int Next(int cMediaTypes, AMMediaType[] ppMediaTypes, IntPtr pcFetched);
    }

    public interface IPin
    {
        int QueryPinInfo(out PinInfo pInfo);
        int Disconnect();
        int EnumMediaTypes(out IEnumMediaTypes ppEnum);
    }

    public interface IBaseFilter
    {
        int EnumPins(out IEnumPins ppEnum);
        int QueryFilterInfo(out FilterInfo pInfo);
    }

    public interface IFileSourceFilter
    {
        int Load(string pszFileName, AMMediaType pmt);
    }

    public interface IFileSinkFilter
    {
        int SetFileName(string pszFileName, AMMediaType pmt);
    }

    public interface ISampleGrabberCB
    {
        int SampleCB(double SampleTime, IMediaSample pSample);
        int BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen);
    }

    public interface ISampleGrabber
    {
        int SetMediaType(AMMediaType pType);
        int GetConnectedMediaType(AMMediaType pType);
    }

    public interface IGraphBuilder
    {
        int AddFilter(IBaseFilter pFilter, string pName);
        int RemoveFilter(IBaseFilter pFilter);
        int EnumFilters(out IEnumFilters ppEnum);
        int ConnectDirect(IPin ppinOut, IPin ppinIn, AMMediaType pmt);
        int Render(IPin ppinOut);
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IGraphBuilder pfg);
        int RenderStream(Guid PinCategory, Guid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer);
    }

    public interface IMediaControl
    {
        int Run();
        int Pause();
        int Stop();
    }

    public interface IMediaSeeking
    {
        int SetRate(double dRate);
    }

    public interface IVideoWindow
    {
        int put_Owner(IntPtr Owner);
        int put_WindowStyle(WindowStyle WindowStyle);
        int put_Visible(OABool Visible);
        int SetWindowPosition(int Left, int Top, int Width, int Height);
    }

    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
            {
                throw new COMException(string.Format("DirectShow call failed (0x{0:X8})", hr), hr);
            }
        }
    }

    public static class DsUtils
    {
        public static void FreeAMMediaType(AMMediaType mt)
        {
            if (mt.formatPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(mt.formatPtr);
                mt.formatPtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// A PinInfo here holds no COM reference, so there is nothing to release.
        /// </summary>
        public static void FreePinInfo(PinInfo pinInfo)
        {
        }
    }

    public static class DsFindPin
    {
        /// <summary>
        /// Pins carry no category here, so no pin is found.
        /// </summary>
        public static IPin ByCategory(IBaseFilter vSource, Guid PinCategory, int iIndex)
        {
            return null;
        }
    }

    public class DsDevice
    {
        public IMoniker Mon { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// No DirectShow devices or filters are installed, so every category is empty.
        /// </summary>
        public static DsDevice[] GetDevicesOfCat(Guid FilterCategory)
        {
            return new DsDevice[0];
        }
    }

    /// <summary>
    /// The filter graph manager: keeps the filters added to it and the pin connections made in it.
    /// </summary>
    public class FilterGraph : IGraphBuilder, IMediaControl, IMediaSeeking, IVideoWindow, IMediaEventEx
    {
        const int E_POINTER = unchecked((int)0x80004003);
        const int E_FAIL = unchecked((int)0x80004005);
        const int VFW_E_INVALID_DIRECTION = unchecked((int)0x80040208);

        readonly List<IBaseFilter> filters = new List<IBaseFilter>();
        readonly List<KeyValuePair<IPin, IPin>> connections = new List<KeyValuePair<IPin, IPin>>();

        /// <summary>
        /// Each connection as (output pin, input pin), in the order they were made.
        /// </summary>
        public List<KeyValuePair<IPin, IPin>> Connections
        {
            get { return connections; }
        }

        public int AddFilter(IBaseFilter pFilter, string pName)
        {
            if (pFilter == null)
            {
                return E_POINTER;
            }
            filters.Add(pFilter);
            return 0;
        }

        public int RemoveFilter(IBaseFilter pFilter)
        {
            return filters.Remove(pFilter) ? 0 : E_FAIL;
        }

        public int EnumFilters(out IEnumFilters ppEnum)
        {
            ppEnum = new FilterEnumerator(new List<IBaseFilter>(filters));
            return 0;
        }

        /// <summary>
        /// Only pin direction is checked before the pair is recorded; DirectShow also refuses a pin
        /// that is already connected or whose filter is not in the graph.
        /// </summary>
        public int ConnectDirect(IPin ppinOut, IPin ppinIn, AMMediaType pmt)
        {
            if (ppinOut == null || ppinIn == null)
            {
                return E_POINTER;
            }
            PinInfo outInfo, inInfo;
            ppinOut.QueryPinInfo(out outInfo);
            ppinIn.QueryPinInfo(out inInfo);
            if (outInfo.dir != PinDirection.Output || inInfo.dir != PinDirection.Input)
            {
                return VFW_E_INVALID_DIRECTION;
            }
            connections.Add(new KeyValuePair<IPin, IPin>(ppinOut, ppinIn));
            return 0;
        }

        /// <summary>
        /// Success is reported without adding any filters downstream, unlike DirectShow, which
        /// builds a rendering chain for the pin.
        /// </summary>
        public int Render(IPin ppinOut)
        {
            return ppinOut == null ? E_POINTER : 0;
        }

        /// <summary>
        /// True from Run until Pause or Stop.
        /// </summary>
        public bool Running { get; private set; }

        public int Run() { Running = true; return 0; }

        public int Pause() { Running = false; return 0; }

        public int Stop() { Running = false; return 0; }

        /// <summary>
        /// The rate and the window settings below are accepted and ignored; DirectShow applies them
        /// to playback and to its video window.
        /// </summary>
        public int SetRate(double dRate) { return 0; }

        public int put_Owner(IntPtr Owner) { return 0; }

        public int put_WindowStyle(WindowStyle WindowStyle) { return 0; }

        public int put_Visible(OABool Visible) { return 0; }

        public int SetWindowPosition(int Left, int Top, int Width, int Height) { return 0; }

        class FilterEnumerator : IEnumFilters
        {
            readonly List<IBaseFilter> items;
            int position;

            public FilterEnumerator(List<IBaseFilter> items)
            {
                this.items = items;
            }

            public int Next(int cFilters, IBaseFilter[] ppFilter, IntPtr pcFetched)
            {
                int fetched = 0;
                while (fetched < cFilters && position < items.Count)
                {
                    ppFilter[fetched++] = items[position++];
                }
                if (pcFetched != IntPtr.Zero)
                {
                    Marshal.WriteInt32(pcFetched, fetched);
                }
                return fetched == cFilters ? 0 : 1;
            }
        }
    }

    public class CaptureGraphBuilder2 : ICaptureGraphBuilder2
    {
        const int E_POINTER = unchecked((int)0x80004003);
        const int E_UNEXPECTED = unchecked((int)0x8000FFFF);

        IGraphBuilder graph;

        public int SetFiltergraph(IGraphBuilder pfg)
        {
            graph = pfg;
            return 0;
        }

        /// <summary>
        /// Once a graph is set this reports success but connects nothing, unlike DirectShow, which
        /// builds the stream's filter chain.
        /// </summary>
        public int RenderStream(Guid PinCategory, Guid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer)
        {
            if (graph == null)
            {
                return E_UNEXPECTED;
            }
            return pSource == null ? E_POINTER : 0;
        }
    }

    /// <summary>
    /// Only its class id is used, to create the grabber through COM.
    /// </summary>
    [Guid("C1F400A0-3F08-11d3-9F0B-006008039E37")]
    public class SampleGrabber
    {
    }
}
