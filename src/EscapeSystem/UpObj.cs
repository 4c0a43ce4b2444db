/*
 * Pairs an UpObjEvent with its search tag, read once in the constructor, and passes IsActive
 * straight through to the event.
 */
namespace EscapeSystem
{
    /// <summary>
    /// UpScreenに表示するオブジェクトと、その検索用タグ
    /// </summary>
    public class UpObj
    {
        public UpObj(UpObjEvent upobjevent)
        {
            GetEvent = upobjevent;
            GetUpTag = upobjevent.SearchTag;
        }

        public string GetUpTag { get; private set; }

        public UpObjEvent GetEvent { get; private set; }

        public bool IsActive
        {
            get { return GetEvent.IsActive; }
            set { GetEvent.IsActive = value; }
        }
    }
}
