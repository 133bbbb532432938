/*
 * Parses a bustime-response XML into route number and name pairs. Each route element starts a new
 * RouteInfo, its rt and rtnm children fill it in, and the closing route tag appends it. The
 * getters read entries by position.
 */
using System;
using System.Collections;
using System.Xml;

namespace FindSystem {
    class ClsRouteList {
        private class RouteInfo {
            public string rt;
            public string rtnm;

            /// <summary>
            /// For example, rt "12" and rtnm "Main" give "12:Main". A null part becomes an empty
            /// side of the colon.
            /// </summary>
            public string ToDataString() {
                return rt + ":" + rtnm;
            }
        }

        ArrayList riList;

        public ClsRouteList() {
            riList = new ArrayList();
        }

        public void GetClsRouteList(string fileName) {
            XmlTextReader reader = new XmlTextReader(fileName);
            // With no resolver, the reader does not fetch external DTDs or entities.
            reader.XmlResolver = null;
            RouteInfo ri = null;
            try {
                while (reader.Read()) {
                    if (reader.NodeType == XmlNodeType.Element) {
                        if (reader.LocalName.Equals("bustime-response")) {
                        } else if (reader.LocalName.Equals("route")) {
                            // ri stays null until the first route element opens, so rt and rtnm
                            // are expected only inside a route.
                            ri = new RouteInfo();
                        } else if (reader.LocalName.Equals("rt")) {
                            ri.rt = reader.ReadString();
                        } else if (reader.LocalName.Equals("rtnm")) {
                            ri.rtnm = reader.ReadString();
                        }
                    } else if (reader.NodeType == XmlNodeType.EndElement) {
                        if (reader.LocalName.Equals("route")) {
                            // An empty <route/> produces no EndElement and is not added. Calling
                            // this method again appends to the existing list.
                            riList.Add(ri);
                        }
                    }
                }
            } finally {
                reader.Close();
            }
        }

        public int GetRouteCount() {
            return riList.Count;
        }

        public string GetRouteInfo(int index) {
            RouteInfo ri = (RouteInfo)riList[index];
            return ri.ToDataString();
        }

        /// <summary>
        /// Returns only the rt part, which is null if that route had no rt child.
        /// </summary>
        public string GetRouteNumber(int index) {
            RouteInfo ri = (RouteInfo)riList[index];
            return ri.rt;
        }
    }
}
