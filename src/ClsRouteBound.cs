/*
 * Reads the text of each "dir" element in an XML file into a list, then exposes the list's size
 * and each entry by position. GetBoundInfo(fileName) must run before GetBoundInfo(index); loading
 * another file appends to the list rather than replacing it.
 */
using System;
using System.Xml;
using System.Collections;

namespace FindSystem
{
    /// <summary>
    /// データ取扱い・バス路線データ処理
    ///　  （メソッド・データメンバー構成について；　区別せず全てアッパーキャメルで表記）
    ///        コンストラクタ
    ///        バスの方向情報を取得
    ///        バスの方向数を取得
    ///        バスの方向を返す
    /// </summary>
    class ClsRouteBound
    {
        private System.Collections.ArrayList    BoundInfos;                 // バスの経路情報

        public ClsRouteBound()              // コンストラクタ
        {
            BoundInfos = new System.Collections.ArrayList();
        }

        // xmlに記述されているバスの方向情報を取得
        public void GetBoundInfo(string fileName)
        {
            XmlTextReader   XmlReader;
            String          ele;

            XmlReader = new XmlTextReader(fileName);
            // Stops the reader from resolving external references such as a DTD.
            XmlReader.XmlResolver = null;

            try
            {
                while (XmlReader.Read())
                {
                    if (XmlReader.NodeType == XmlNodeType.Element)  // 要素の開始タグ
                    {
                        ele = XmlReader.LocalName;
                        if (ele.Equals("bustime-response")){}
                        else if (XmlReader.LocalName.Equals("dir"))
                        {
                            String busDirection;
                            // An empty element yields an empty string, which is still added.
                            busDirection = XmlReader.ReadString();
                            BoundInfos.Add(busDirection);
                        }
                    }
                }
            }
            finally
            {
                // Runs even when a malformed document makes Read throw, so the file is released.
                XmlReader.Close();
            }
        }

        // バスの方向数を取得
        public int GetBoundCount()
        {
            return BoundInfos.Count;
        }

       //バスの方向を返す
        public string GetBoundInfo(int index)
        {
            // Valid indexes are 0 to GetBoundCount() - 1; others make the ArrayList indexer throw.
            return BoundInfos[index].ToString();     // Object型からstring型に変換

        }
    }
}
