/*
 * Loads bus stops from an XML file whose root children each hold stpid, stpnm, lat and lon
 * elements. It orders them by latitude or longitude and appends them to one list, which the
 * index-based getters then read back. Stops are kept in sorted order, so an index means a position
 * in that order and not a stop id. No method clears the list.
 */
using System.Collections;
using System.Linq;
using System.Xml.Linq;

namespace FindSystem {
    class ClsBusStopList {
        /// <summary>
        /// One stop record. All four fields keep the raw element text, so coordinates stay strings
        /// and are converted to float only for sorting.
        /// </summary>
        private class BusStopInfo {
            public string stpid;
            public string stpnm;
            public string lat;
            public string lon;
        }

        /// <summary>
        /// Filled only by the GetSort methods, in the order they produce.
        /// </summary>
        ArrayList BusStopInfos;

        public ClsBusStopList() {
            BusStopInfos = new ArrayList();
        }

        public int GetBusStopCount() {
            return BusStopInfos.Count;
        }

        /// <summary>
        /// index is a position in the sorted list. An index outside 0 to count minus 1 throws from
        /// ArrayList.
        /// </summary>
        public string GetBusStopId(int index) {
            BusStopInfo bi = (BusStopInfo)BusStopInfos[index];
            return bi.stpid.ToString();
        }

        public string GetBusStopName(int index) {
            BusStopInfo bi = (BusStopInfo)BusStopInfos[index];
            return bi.stpnm.ToString();
        }

        public string GetBusStopLat(int index) {
            BusStopInfo bi = (BusStopInfo)BusStopInfos[index];
            return bi.lat.ToString();
        }

        public string GetBusStopLon(int index) {
            BusStopInfo bi = (BusStopInfo)BusStopInfos[index];
            return bi.lon.ToString();
        }

        /// <summary>
        /// Ascending latitude lists stops from south to north, for example 35.1 before 35.6.
        /// </summary>
        public void GetSortNorth(string fileName) {
            var xml = XDocument.Load(fileName);
            // The float cast throws if a child has no lat element or its text is not a number.
            // OrderBy is stable, so stops with equal latitude keep their file order.
            var items = xml.Root.Elements().OrderBy(p => (float)p.Element("lat"));
            foreach (var item in items) {
                BusStopInfo bi = new BusStopInfo();
                // A child missing stpid, stpnm, lat or lon makes Element return null, and reading
                // Value then throws.
                bi.stpid = item.Element("stpid").Value;
                bi.stpnm = item.Element("stpnm").Value;
                bi.lat = item.Element("lat").Value;
                bi.lon = item.Element("lon").Value;
                // Each call appends without clearing, so a second GetSort call on the same
                // instance adds a second, separately sorted copy after the first.
                BusStopInfos.Add(bi);
            }
        }

        /// <summary>
        /// Descending latitude lists stops from north to south, for example 35.6 before 35.1.
        /// </summary>
        public void GetSortSouth(string fileName) {
            var xml = XDocument.Load(fileName);
            var items = xml.Root.Elements().OrderByDescending(p => (float)p.Element("lat"));
            foreach (var item in items) {
                BusStopInfo bi = new BusStopInfo();
                bi.stpid = item.Element("stpid").Value;
                bi.stpnm = item.Element("stpnm").Value;
                bi.lat = item.Element("lat").Value;
                bi.lon = item.Element("lon").Value;
                BusStopInfos.Add(bi);
            }
        }

        /// <summary>
        /// Descending longitude lists stops from east to west; for example 139.7 comes before 139.5.
        /// </summary>
        public void GetSortWest(string fileName) {
            var xml = XDocument.Load(fileName);
            // Uses the same float cast as the latitude sorts, so a missing or non-numeric lon
            // throws.
            var items = xml.Root.Elements().OrderByDescending(p => (float)p.Element("lon"));
            foreach (var item in items) {
                BusStopInfo bi = new BusStopInfo();
                bi.stpid = item.Element("stpid").Value;
                bi.stpnm = item.Element("stpnm").Value;
                bi.lat = item.Element("lat").Value;
                bi.lon = item.Element("lon").Value;
                BusStopInfos.Add(bi);
            }
        }

        /// <summary>
        /// Ascending longitude lists stops from west to east.
        /// </summary>
        public void GetSortEast(string fileName) {
            var xml = XDocument.Load(fileName);
            var items = xml.Root.Elements().OrderBy(p => (float)p.Element("lon"));
            foreach (var item in items) {
                BusStopInfo bi = new BusStopInfo();
                bi.stpid = item.Element("stpid").Value;
                bi.stpnm = item.Element("stpnm").Value;
                bi.lat = item.Element("lat").Value;
                bi.lon = item.Element("lon").Value;
                BusStopInfos.Add(bi);
            }
        }
    } // class ClsBusStopList {
} // namespace FindSystem {
