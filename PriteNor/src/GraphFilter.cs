/*
 * Takes a snapshot of one DirectShow filter, found by category GUID and name: the names of its
 * input and output pins. The constructor creates the filter through DirectShowInterface, reads
 * both pin lists and releases the COM object at once. The pins are never read again, and the
 * properties only return the captured values.
 */
using System;
using System.Collections.Generic;
using DirectShowLib;
using System.Runtime.InteropServices;

namespace PriteNor
{
    public class GraphFilter
    {
        private string filterName;
        private Guid filterType;

        private List<string> inputPins;
        private List<string> outputPins;

        public GraphFilter(Guid type, string nameOfFilter)
        {
            filterType = type;
            filterName = nameOfFilter;
            // The COM filter lives only inside this constructor; nothing outside keeps a reference
            // to it.
            IBaseFilter filter = DirectShowInterface.CreateFilterForCaptureDevice(filterType, filterName);
            inputPins = DirectShowInterface.FindFilterPins(filter, PinDirection.Input);
            outputPins = DirectShowInterface.FindFilterPins(filter, PinDirection.Output);
            // The release is guarded, so a filter that could not be created causes no release
            // call; the pin lists come from whatever FindFilterPins returned.
            if (filter != null)
                Marshal.ReleaseComObject(filter);
            filter = null;
        }

        public string FilterName
        {
            get
            {
                return filterName;
            }
        }

        public Guid DeviceType
        {
            get
            {
                return filterType;
            }
        }

        public List<string> InputPins
        {
            get
            {
                return inputPins;
            }
        }

        public List<string> OutputPins
        {
            get
            {
                return outputPins;
            }
        }
    }
}
