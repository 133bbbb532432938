/*
 * Reads an XML file and collects the movie names listed under the MovieId that matches the
 * requested id. Only the PeakMovie or OffpeakMovie entries are collected, chosen by the current
 * hour. If the id yields no names, the whole file is read again for the Default block. The
 * constructor stores how many names it found.
 */
using System;
using System.Collections;
using System.Xml;

namespace FindSystem {
    public class ClsMovieList{
        public ArrayList MovieNameList;
        public int MovieListNum;
        public int MovieListCntr;

        /// <summary>
        /// コンストラクタ
        /// xmlからの情報取出用
        /// MovieListにノードが無い場合にはコンストラクタのDefaultで呼び出す
        /// </summary>
        public ClsMovieList(string fileName, string id) {
            // If neither pass finds a name, MovieListNum is 0, and MovieNameList may be null or an
            // empty list.
            if (GetMovieList(fileName, id)) {
                MovieListNum = MovieNameList.Count;
            } else {
                if (GetMovieList(fileName, "Default")) {
                    MovieListNum = MovieNameList.Count;
                } else {
                    MovieListNum = 0;
                }
            }
        }


        private bool GetMovieList(string fileName, string id) {
            // Reset on every read, including the Default retry.
            MovieListCntr = 0; 

            XmlTextReader reader = new XmlTextReader(fileName);
            // With no resolver, the reader does not fetch external DTDs or entities.
            reader.XmlResolver = null;
            bool idMatchFlag = false; // idが一致したかを判定
            bool parameterFlag = false; // xmlのノードが存在するか判定
            string deal = ""; //どのダイヤの場合に読むかをbool値ではなく、strで判定している

            DateTime nowTime = DateTime.Now;
            int hour = nowTime.Hour;
            // && binds tighter than ||, so the peak hours are 7 to 9 and 17 to 19. For example,
            // 9:59 reads PeakMovie and 10:00 reads OffpeakMovie.
            if (hour > 6 && hour < 10 || hour > 16 && hour < 20) {
                deal = "PeakMovie";
            } else {
                deal = "OffpeakMovie";
            }

            // 「MovieList」＋「Default」の構文
            try {
                while (reader.Read()) {
                    if (reader.NodeType == XmlNodeType.Element) {
                        if (reader.LocalName.Equals("FindSystem")) {

                        } else if (reader.LocalName.Equals("movielist")) {

                        } else if (reader.LocalName.Equals("MovieId")) {
                            // ReadString consumes the element's text. A matching id starts a fresh
                            // list, so if the same id appears again, the names gathered before it
                            // are discarded.
                            string data = reader.ReadString();
                            if(id == data){
                                idMatchFlag = true;
                                MovieNameList = new ArrayList();
                            }

                        } else if(reader.LocalName.Equals(deal)){
                            // Only entries of the current time band inside a matched block are
                            // collected. parameterFlag records that at least one was found.
                            if(idMatchFlag){
                                parameterFlag = true;
                                string data = reader.ReadString();
                                MovieNameList.Add(data);
                            }// if(idMatchFlag){

                        } //if (reader.LocalName.Equals("movielist")) {

                    } else if (reader.NodeType == XmlNodeType.EndElement) {
                        // The end of a movielist block closes the match, so later blocks are
                        // skipped unless their own MovieId matches.
                        if (reader.LocalName.Equals("movielist")) {
                            if(idMatchFlag){
                                idMatchFlag = false;
                            }// if(idMatchFlag){
                        } // if (reader.LocalName.Equals("movielist")) {
                    } //if (reader.NodeType == XmlNodeType.Element) {
                } //while (reader.Read()) {
            } finally {
                reader.Close();
            }
            
            // False when no entry was collected, which makes the constructor retry with Default.
            return parameterFlag;
        } //private bool GetMovieList(string fileName, string id) {
    } //public class ClsMovieList{
} //namespace FindSystem {
