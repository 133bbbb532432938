/// <summary>
/// 停留所情報格納用クラス
/// </summary>
namespace FindSystem {
    /// <summary>
    /// Every field is a string except ForecastTime, so coordinates, flags and ids keep whatever
    /// text they were given and are not parsed here.
    /// </summary>
    public class ClsBusstopAllInfo {
        /// <summary>
        /// 停留所ID
        /// </summary>
        public string StopId;
        /// <summary>
        /// 車両側の標柱番号
        /// </summary>
        public string StationNumber; // 車両側の標柱番号
        /// <summary>
        /// 停留所名
        /// </summary>
        public string StopName; // 停留所名
        /// <summary>
        /// 緯度
        /// </summary>
        public string lat; // 緯度
        /// <summary>
        /// 経度
        /// </summary>
        public string lon; // 経度
        /// <summary>
        /// 車椅子表示設定
        /// </summary>
        public string Wheelchair; // 車椅子表示
        public string TransfersGuide; // 乗り換え情報Id
        /// <summary>
        /// バス事業者
        /// </summary>
        public string divisions; // バス事業者
        /// <summary>
        /// 無人駅情報
        /// </summary>
        public string NonstopStation; // 無人駅
        /// <summary>
        /// 路線系統別の掲出動画情報名
        /// </summary>
        public string MovieId; // 路線系統別の掲出動画情報名
        /// <summary>
        /// Nullable so that a stop with no measurement time can be told apart from a time of zero.
        /// </summary>
        public int? ForecastTime; // ドア自動開閉のための測定時間
        /// <summary>
        /// 当該経路上の次以降の路線上の停留所であることを示す記号
        /// </summary>
        public string Bound;   // 当該経路上の次以降の路線上の停留所であることを示す記号
    }
}
