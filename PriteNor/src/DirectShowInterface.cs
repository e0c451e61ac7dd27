using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Linq;
using DirectShowLib;

namespace PriteNor {
	/// <summary>
	/// Wraps one DirectShow filter graph and its capture builder. The media interfaces are casts of
	/// the same graph object, so releasing graphBuilder invalidates all of them.
	/// </summary>
	public class DirectShowInterface : ISampleGrabberCB {

		public const int WM_GRAPHNOTIFY = 0x8001;
		public IGraphBuilder graphBuilder;
		public ICaptureGraphBuilder2 captureGraphBuilder;
		public IMediaControl mediaControl;
		public IMediaSeeking mediaSeeking;
		public IVideoWindow videoWindow;
		public IMediaEventEx mediaEventEx;
		public IAMVideoControl videoControl;
		public VideoInfoHeader videoHeader;
		public IPin	videoPin;
		public ISampleGrabber sampGrabber;
		public IBaseFilter grabberBaseFilter;
		public IBaseFilter baseGrabFlt;

		public int videoWidth;
		public int videoHeight;
		public int videoStride;
		public IBaseFilter suppliedAudioFilter;
		public IBaseFilter suppliedVideoFilter;
		public string deviceName;
		public Guid inputDeviceType; // just DsDevice.vidInCat, AudioIn, etc.  Same as DirectShowLib.DsDevice.GetDevicesOfCat

		public DirectShowInterface ( ) {
			deviceName = "";
			inputDeviceType = FilterCategory.VideoInputDevice;
			videoWidth = 0;
			videoHeight = 0;
			videoStride = 0;
			suppliedAudioFilter = null;
			// The graph is created in the constructor, so every instance owns live COM objects
			// until CloseInterfaces runs.
			InitializeDirectShowInterface ( );
		}

		public void InitializeDirectShowInterface ( ) {
			graphBuilder = (IGraphBuilder)new FilterGraph ( );
			captureGraphBuilder = (ICaptureGraphBuilder2)new CaptureGraphBuilder2 ( );

			mediaControl = (IMediaControl)graphBuilder;
			captureGraphBuilder.SetFiltergraph ( graphBuilder );

			// The sample grabber is created from its CLSID through COM activation and used both as
			// ISampleGrabber and as an IBaseFilter.
			Type type = Type.GetTypeFromCLSID ( typeof ( SampleGrabber ).GUID );
			sampGrabber = (ISampleGrabber)Activator.CreateInstance ( type );
			grabberBaseFilter = (IBaseFilter)sampGrabber;
			videoWindow = (IVideoWindow)graphBuilder;
			mediaSeeking = (IMediaSeeking)graphBuilder;
			mediaEventEx = (IMediaEventEx)graphBuilder;
		}

		public static List<string> FindDevices ( Guid deviceType ) {
			/* devices are the vidInCat devices that are connected */
			try {
				List<string> deviceNames = new List<string> ( );
				DsDevice[] devices = DsDevice.GetDevicesOfCat ( deviceType );
				for ( int i = 0; i < devices.Count ( ); i++ ) {
					DsDevice dev = devices.ElementAt ( i );
					string name = dev.Name;
					deviceNames.Add ( name );
				}
				return deviceNames;
			} catch {
			}
			// Returns null, not an empty list, when enumeration throws; isTypeOfDevice would then
			// throw on the foreach.
			return null;
		}

		public static bool isTypeOfDevice ( Guid deviceType, string deviceToMatch ) {
			List<string> deviceNames = FindDevices ( deviceType ); /* gets us a string list of all device names for CATEGORY type deviceType */
			foreach ( string device in deviceNames ) {
				if ( device.Equals ( deviceToMatch ) )		/* if we have a device of type "vidType" that matches the name of our device */
					return true;							/* then we are that type of device */
			}
			return false;
		}

		/// <summary>
		/// Shows the message and then also throws for any negative HRESULT; non-negative codes pass
		/// silently.
		/// </summary>
		public static void CheckHrForErrors ( int hr, string errorMessage ) {
			// just a shortcut for basic error checking in DShow:
			if ( hr < 0 ) {
				MessageBox.Show ( errorMessage );
			}
			DsError.ThrowExceptionForHR ( hr );
		}

		public static IBaseFilter CreateFilterForCaptureDevice ( Guid deviceType, string deviceName ) {
			DsDevice[] devices = DsDevice.GetDevicesOfCat ( deviceType );
			object boundFilter = null;
			for ( int i = 0; i < devices.Count ( ); i++ ) {	/* count is how many vidInCat devices are connected */
				DsDevice dev = devices.ElementAt ( i );		/* lets go through our list of vidInCat devices: */
				string name = dev.Name;							/* get this dev name */
				// Matching is an exact, case-sensitive compare on the friendly name. The first
				// match wins; no match returns null.
				if ( deviceName.Equals ( name ) ) {						/* if this is the one we want: */
					Guid iid = typeof ( IBaseFilter ).GUID;		/* create this type of buffer */
					dev.Mon.BindToObject ( null, null, ref iid, out boundFilter ); /* then fill boundFilter with this info */
					break;										/* no function requires multiple results, so let success=true and then go! */
				}
			}
			return (IBaseFilter)boundFilter;
		}

		public static bool DoesFilterExist ( Guid deviceType, string deviceName ) {
			DsDevice[] devices = DsDevice.GetDevicesOfCat ( deviceType );
			for ( int i = 0; i < devices.Count ( ); i++ ) {	/* count is how many vidInCat devices are connected */
				DsDevice dev = devices.ElementAt ( i );		/* lets go through our list of vidInCat devices: */
				string name = dev.Name;							/* get this dev name */
				if ( deviceName.Equals ( name ) ) {						/* if this is the one we want: */
					return true;
				}
			}
			return false;
		}

		public static IBaseFilter CreateFilterForDeviceMatchingDescriptor ( Guid deviceType, string descriptor ) {
			DsDevice[] devices = DsDevice.GetDevicesOfCat ( deviceType );
			object boundFilter = null;
			for ( int i = 0; i < devices.Count ( ); i++ ) {	/* count is how many vidInCat devices are connected */
				DsDevice dev = devices.ElementAt ( i );		/* lets go through our list of vidInCat devices: */
				string name = dev.Name.ToLower ( );				/* get this dev name */
				// A case-insensitive substring match, so the first device whose name contains the
				// descriptor is bound, even if others also match.
				if ( name.Contains ( descriptor.ToLower () ) ) {					/* if this is the one we want: */
					Guid iid = typeof ( IBaseFilter ).GUID;		/* create this type of buffer */
					dev.Mon.BindToObject ( null, null, ref iid, out boundFilter ); /* then fill boundFilter with this info */
					break;										/* no function requires multiple results, so let success=true and then go! */
				}
			}
			return (IBaseFilter)boundFilter;
		}
		public static List<string> FindFilterPins ( IBaseFilter filter, PinDirection direction ) {
			IEnumPins enumPins;
			IPin[] pPins = new IPin[1];
			List<string> pinNames = new List<string> ( );
			int hr = 0;
			try{
				hr = filter.EnumPins ( out enumPins );
				DsError.ThrowExceptionForHR ( hr );
				IntPtr pcFetched = Marshal.AllocCoTaskMem ( 4 );
				// Next returns 0 (S_OK) only while a pin was fetched.
				while ( enumPins.Next ( 1, pPins, pcFetched ) == 0 ) {
					PinInfo pinInfo;
					pPins [ 0 ].QueryPinInfo ( out pinInfo );
					// read the friendly name
					if ( pinInfo.dir == direction )
						pinNames.Add ( pinInfo.name );
					// The PinInfo holds a reference to the owning filter, so it is freed on every
					// iteration, match or not.
					DsUtils.FreePinInfo ( pinInfo );

				}
				Marshal.FreeCoTaskMem ( pcFetched );
			}catch {
			}

			return pinNames;
		}

		public void CloseInterfaces ( ) {
			// Release COM objects. It is possible for the FindInterface methods to return null,
			// so we need to add a few checks
			try {
				// Order matters: the graph is stopped and the window detached from its owner
				// before the COM objects are released.
				if ( mediaControl != null ) {
					mediaControl.Stop ( );
					mediaControl = null;
				}
				if ( mediaSeeking != null ) {
					mediaSeeking = null;
				}
				if ( videoWindow != null ) {
					videoWindow.put_Visible ( OABool.False );
					videoWindow.put_Owner ( IntPtr.Zero );
					videoWindow = null;
				}
				if ( sampGrabber != null ) {

					// The grabber was added to no graph here, so it is released directly; the
					// other interfaces share graphBuilder and are only nulled.
					Marshal.ReleaseComObject ( sampGrabber ); 
				}
				sampGrabber = null;
				if ( captureGraphBuilder != null ) {
					Marshal.ReleaseComObject ( captureGraphBuilder ) ;
				}
				captureGraphBuilder = null;
				if ( graphBuilder != null ) {
					Marshal.ReleaseComObject ( graphBuilder ); 
				}
				graphBuilder = null;
			} catch ( Exception ) {
			}
		}

		public static IPin GetPin ( IBaseFilter filter, string pinName ) {
			IEnumPins pinEnum;
			int hr = filter.EnumPins ( out pinEnum );
			if ( hr < 0 )
				return null;

			IntPtr fetched = Marshal.AllocCoTaskMem ( 4 );
			IPin[] pins = new IPin[1];
			while ( pinEnum.Next ( 1, pins, fetched ) == 0 ) {
				PinInfo pinInfo;
				pins [ 0 ].QueryPinInfo ( out pinInfo );
				// Read the name before FreePinInfo, since freeing releases the info for this pin.
				var got = pinInfo.name == pinName;

				DsUtils.FreePinInfo ( pinInfo );

				if ( got ) {
					Marshal.FreeCoTaskMem ( fetched );
					return pins [ 0 ];
				}
			}
			Marshal.FreeCoTaskMem ( fetched );
			return null; // never found the pin
		}

		public static List<string> FindSupportedPinMediaTypes ( IPin pin ) {
			List<string> mediaTypes = new List<string> ( );
			IEnumMediaTypes enumtypes;
			pin.EnumMediaTypes ( out enumtypes );

			IntPtr pcFetched = Marshal.AllocCoTaskMem ( 4 );
			AMMediaType [ ] pMediaTypes = new AMMediaType [ 1 ];
			while ( enumtypes.Next ( 1, pMediaTypes, pcFetched ) == 0 ) {
				var mediaType = pMediaTypes [ 0 ];
				mediaTypes.Add ( mediaType.subType.ToString ( ) );
				DsUtils.FreeAMMediaType ( mediaType );
			}
			Marshal.FreeCoTaskMem ( pcFetched );
			return mediaTypes;
		}
		public static IBaseFilter FindFilterAttachedToGraph( IGraphBuilder builder, string filterDescription ) {
			IEnumFilters filterEnum;
			builder.EnumFilters ( out filterEnum );
			IntPtr pcFetched = Marshal.AllocCoTaskMem ( 4 );
			var baseFilters = new IBaseFilter[1];
			while ( filterEnum.Next ( 1, baseFilters, pcFetched ) == 0 ) {
				FilterInfo readFilterInfo;
				baseFilters [ 0 ].QueryFilterInfo ( out readFilterInfo );
				// The first filter whose name equals the description exactly is returned.
				if( readFilterInfo.achName.Equals ( filterDescription ) ) {
					Marshal.FreeCoTaskMem ( pcFetched );
					return baseFilters [ 0 ];
				}
			}
			Marshal.FreeCoTaskMem ( pcFetched );
			return null;
		}

		public bool BuildRenderGraph ( string videoInputSource, string outputFile, bool recordAudio ) {
			// videoInputSource can be:
			// DsDevice.vidInCat, DsDevice.audInCat, DsDevice.midInCat, DsDevice.wDmKsCat, DsDevice.wDmStreamCat

			/* our idea here is to go in sequence of:
			 * create graph
			 * build graph
			 * get video window
			*/
			try {
				// now we have to add filters to the graph and wire them together:
				int hr = captureGraphBuilder.RenderStream ( PinCategory.Preview, MediaType.Video, suppliedVideoFilter, null, null );
				DsError.ThrowExceptionForHR ( hr );
				// OR: we can save the stream to a file:
				if ( outputFile != null ) {

					// Pins are looked up by exact names such as "Output", "in0", "out0", "Video"
					// and "Audio"; if a name is missing, GetPin returns null and ConnectDirect
					// fails, which is reported through the catch.
					IBaseFilter mp4Encoder = CreateFilterForCaptureDevice ( FilterCategory.VideoCompressorCategory, "Microsoft MPEG-4  VKI  Codec V1" );
					hr = graphBuilder.AddFilter ( mp4Encoder, "Mpeg 4 Filter" );
					DsError.ThrowExceptionForHR ( hr );
					hr = captureGraphBuilder.RenderStream ( PinCategory.Capture, MediaType.Video, suppliedVideoFilter, null, mp4Encoder );
					DsError.ThrowExceptionForHR ( hr );

					IBaseFilter decoder = CreateFilterForCaptureDevice ( FilterCategory.LegacyAmFilterCategory, "Mpeg4 Decoder DMO" );

					hr = graphBuilder.AddFilter ( decoder, "Mpeg4 Decoder DMO" );
					DsError.ThrowExceptionForHR ( hr );

					IPin mp4Out = GetPin ( mp4Encoder, "Output" );
					IPin decoderIn = GetPin ( decoder, "in0" );
					hr = graphBuilder.ConnectDirect ( mp4Out, decoderIn, null );
					DsError.ThrowExceptionForHR ( hr );
					IBaseFilter mp4writer = CreateFilterForCaptureDevice ( FilterCategory.LegacyAmFilterCategory, "MP4 Writer" );
					hr = graphBuilder.AddFilter ( mp4writer, "MP4 Writer" );
					DsError.ThrowExceptionForHR ( hr );
					var sinkFilter = mp4writer as IFileSinkFilter;
					if ( sinkFilter == null ) {
						// The writer must implement IFileSinkFilter to accept the output file
						// name; -1 forces the same exception path as a failed HRESULT.
						DsError.ThrowExceptionForHR ( -1 );
					}
					hr = sinkFilter.SetFileName ( outputFile, null );
					DsError.ThrowExceptionForHR ( hr );
					hr = graphBuilder.ConnectDirect ( GetPin ( decoder, "out0" ), GetPin ( mp4writer, "Video" ), null );
					DsError.ThrowExceptionForHR ( hr );
					// can connect an audio filter directly to the writer as well
					if ( recordAudio && (suppliedAudioFilter != null)) {
						// wire up an audio filter as well as a video filter
						hr = graphBuilder.ConnectDirect ( GetPin ( suppliedAudioFilter, "Capture" ), GetPin ( mp4writer, "Audio" ), null );
						DsError.ThrowExceptionForHR ( hr );
					}
				}
			} catch ( Exception e ) {
				MessageBox.Show ( e.ToString ( ) );
				return false;
			}
			return true;
		}

		private void ConfigureSampleGrabber ( ISampleGrabber sampGrabber ) {
			int hr;
			AMMediaType media = new AMMediaType ( );
			media.majorType = MediaType.Video;
			media.subType = MediaSubType.RGB24;
			media.formatType = FormatType.VideoInfo;
			hr = sampGrabber.SetMediaType ( media );
			DsError.ThrowExceptionForHR ( hr );
		}

		public void buildInputPin ( IBaseFilter capFilter ) {
			// The still pin is preferred; the preview pin is the fallback, and videoPin can still
			// be null if neither exists.
			videoPin = DsFindPin.ByCategory ( capFilter, PinCategory.Still, 0 );
			// NOTE: this will be null sometimes
			if ( videoPin == null ) {
				videoPin = DsFindPin.ByCategory ( capFilter, PinCategory.Preview, 0 );
			}
		}

		private void SaveSizeInfo ( ISampleGrabber sampGrabber ) {
			int hr;

			// Get the media type from the SampleGrabber
			AMMediaType media = new AMMediaType ( );
			try{
				hr = sampGrabber.GetConnectedMediaType ( media );
				DsError.ThrowExceptionForHR ( hr );
				if ( (media.formatType != FormatType.VideoInfo) || (media.formatPtr == IntPtr.Zero) ) {
					throw new NotSupportedException ( "Unknown Grabber Media Format" );
				}
				// Grab the size info
				videoHeader = (VideoInfoHeader)Marshal.PtrToStructure ( media.formatPtr, typeof ( VideoInfoHeader ) );
				videoWidth = videoHeader.BmiHeader.Width;
				videoHeight = videoHeader.BmiHeader.Height;
				// Bytes per row are width times bytes per pixel: 640 wide at 24 bits gives 640 * 3
				// = 1920. Padding is not added.
				videoStride = videoWidth * (videoHeader.BmiHeader.BitCount / 8);
			}catch {
			}
			// Runs even after a failure, so the format block from GetConnectedMediaType is always
			// freed.
			DsUtils.FreeAMMediaType ( media );
			media = null;
		}

		public bool destroyStreamConnection ( ) {
			// stop the graph
			try {
				mediaControl.Stop ( );
				// get the grabber filter from the graph and remove it:
				IEnumFilters enumFilters;
				graphBuilder.EnumFilters ( out enumFilters );
				IntPtr fetched = IntPtr.Zero;
				IBaseFilter[] filterArray = new IBaseFilter [ 1 ];
				enumFilters.Next ( 1, filterArray, fetched );
				// Takes only the first filter the enumerator returns, and only its first pin,
				// whatever they are.
				IBaseFilter nextFilter = filterArray.ElementAt (0);
				graphBuilder.RemoveFilter ( nextFilter );

				/* now disconnect the output pin of the previous filter: */
				IEnumPins pinEnum;
				IPin[] pinList = new IPin [ 1 ];
				nextFilter.EnumPins ( out pinEnum );
				pinEnum.Next ( 1, pinList, fetched );
				IPin pin = pinList.ElementAt ( 0 );
				pin.Disconnect ( );
				return true;

			} catch {
			}
			return false;
		}

		public void emptyVars ( ) {
			graphBuilder = null;
			captureGraphBuilder = null;
			mediaControl = null;
			videoWindow = null;
			mediaEventEx = null;
		}

		public void GetInterfaces ( ) {
			try {
				// Replaces the graph without releasing the old COM objects; CloseInterfaces should
				// run first.
				graphBuilder = (IGraphBuilder)new FilterGraph ( );
				captureGraphBuilder = (ICaptureGraphBuilder2)new CaptureGraphBuilder2 ( );
				captureGraphBuilder.SetFiltergraph ( graphBuilder );
				mediaControl = (IMediaControl)graphBuilder;
				mediaSeeking = (IMediaSeeking)graphBuilder;
				videoWindow = (IVideoWindow)graphBuilder;
				mediaEventEx = (IMediaEventEx)graphBuilder;
				videoControl = null;
				videoHeader = null;
				videoPin = null;
			} catch {
			}
		}

		/// <summary>
		/// Both callbacks return 0 and ignore the sample, so attaching this grabber callback has no
		/// effect on frames.
		/// </summary>
		int ISampleGrabberCB.SampleCB ( double SampleTime, IMediaSample pSample ) {
			return 0;
		}

		int ISampleGrabberCB.BufferCB ( double SampleTime, IntPtr pBuffer, int BufferLen ) {
			return 0;
		}
	}
}
