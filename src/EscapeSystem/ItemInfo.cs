namespace EscapeSystem {

    /// <summary>
    /// 아이템 정보.
    /// </summary>
    public struct ItemInfo {
    
        /// <summary>
        /// 아이템명.
        /// </summary>
        private string itemname;

        /// <summary>
        /// 업오브젝트 태그.
        /// </summary>
        private string upobjtag;

        /// <summary>
        /// 객체를 생성한다.
        /// </summary>
        public ItemInfo(string _itemname, string _upobjtag) {
            itemname = _itemname;
            upobjtag = _upobjtag;
        }

        /// <summary>
        /// 아이템명.
        /// </summary>
        public string ItemName {
            get {
                return itemname;
            }
        }

        /// <summary>
        /// 업오브젝트태그.
        /// </summary>
        public string UpObjTag {
            get {
                return upobjtag;
            }
        }

        public override string ToString() {
            return string.Format("Name-->{0}/UpName-->{1}", itemname, upobjtag);
        }

    }

}
