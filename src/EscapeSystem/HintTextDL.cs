/*
 * Downloads hint text files and parses them into a key-to-text table that callers read by key and
 * stage number. Init stores the stage ID, then starts a coroutine that fetches each path in turn.
 * Each successful response goes to the Deserialize event, which Awake wires to DataDeserialize.
 * That method splits the text into key＝value records and stores them. GetData reads keys back, by
 * default adding the stored stage ID as a suffix.
 */
namespace EscapeSystem {

    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    public class HintTextDL : MonoBehaviour {

        /// <summary>
        /// 문서 분할 태그
        /// </summary>
        [SerializeField]
        protected List<string> splittags;

        /// <summary>
        /// 스테이지 아이디
        /// </summary>
        protected int stageid = 0;

        //데이터들
        protected Dictionary<string, string> datas = new Dictionary<string, string>();

        /// <summary>
        /// Each handler gets the raw text of a downloaded file; Awake adds DataDeserialize, and
        /// subclasses can override it or attach more handlers.
        /// </summary>
        public event DeserializeProcess Deserialize;

        private void Awake() {
            Deserialize += DataDeserialize;
        }

        public Coroutine Init(int _stageid, params string[] paths) {
            // The stage ID must be set before the download starts, because DataDeserialize uses it
            // to build the fallback key.
            stageid = _stageid;
            return TextDL(paths);
        }

        /// <summary>
        /// 데이터 읽어들인다.
        /// </summary>
        public string GetData(string subkey, int index) {
            string key = subkey;
            // An index of 0 or below uses subkey as the whole key; otherwise a two-digit suffix is
            // added, e.g. "hint" with 3 becomes "hint_03".
            if(index > 0) {
                StringBuilder sb = new StringBuilder();
                sb.Append(subkey).Append("_").Append(index.ToString("d2"));
                key = sb.ToString();
            }
            // A missing key yields "None"; found text has carriage returns removed and trailing
            // newlines trimmed.
            string value = "None";
            if(datas.ContainsKey(key)) {
                value = datas[key].Replace("\r", string.Empty).TrimEnd('\n');
            }
            return value;
        }

        public string GetData(string subkey) {
            return GetData(subkey, stageid);
        }

        public Coroutine TextDL(params string[] paths) {
            return StartCoroutine(_TextDL(paths));
        }

        IEnumerator _TextDL(params string[] paths) {
            for(int i = 0; i < paths.Length; i++) {
                // Each file finishes before the next one starts, so where files share a key, the
                // last path's value wins.
                yield return StartCoroutine(ITextDL(paths[i]));
            }
        }

        IEnumerator ITextDL(string path) {
            string url = PublicMethod.StringBuild(ServerExamination.BaseURL, "hint/", path, ".txt");
            using(WWW www = new WWW(url)) {
                yield return www;
                // Only error-free responses reach Deserialize, and failures are logged with the
                // URL. Exceptions from handlers are caught and logged, so the remaining paths
                // still download.
                try {
                    if (www.isDone) {
                        if (string.IsNullOrEmpty(www.error)) {
                            Deserialize(www.text);
                        }
                        else {
                            Debug.LogWarningFormat("URL----->{0}\n{1}", url, www.error);
                        }
                    } 
                    else {
                        Debug.LogWarningFormat("URL----->{0}\n{1}", url, www.error);
                    }
                }
                catch(System.Exception e) {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// 문서 분할.
        /// </summary>
        protected virtual void DataDeserialize(string dldata) {
            // Records are the text between split tags; blank records and records starting with
            // "//" are skipped.
            string[] records = dldata.Split(splittags.ToArray(), System.StringSplitOptions.None);
            for(int i = 0; i < records.Length; i++) {
                if(string.IsNullOrWhiteSpace(records[i]) || records[i].StartsWith("//")) {
                    continue;
                }
                StringBuilder sb = new StringBuilder();
                sb.Append("hint_").Append(stageid.ToString("d2"));
                string key = sb.ToString();
                string value = "None";
                // Key and value are the first two parts split on the full-width equals sign, and
                // any further parts are dropped. A record with no separator is stored as "None"
                // under hint_ plus the two-digit stage ID, e.g. stage 5 gives "hint_05".
                string[] datasplit = records[i].Split('＝');
                if(datasplit != null && datasplit.Length >= 2) {
                    key     = datasplit[0].Replace("\r", string.Empty).Replace("\n", string.Empty);
                    value   = datasplit[1].TrimEnd('\n');
                    // The literal text "0x0A" inside a value becomes a real line break.
                    value   = value.Replace("0x0A", "\n");
                }
                if(!datas.ContainsKey(key)) {
                    datas.Add(key, value);
                }
                else {
                    datas[key] = value;
                }
            }
            DataDebugLog();
        }

        /// <summary>
        /// 데이터 디버그 로그.
        /// </summary>
        public void DataDebugLog() {
        }

        /// <summary>
        /// Hina프로젝트의 문서 분할.
        /// </summary>
        private void Hina_DataDeserialize(string dldata) {
            // Parses the same way as DataDeserialize, except that the fallback key is "None" and
            // every pair is logged.
            string[] records = dldata.Split(splittags.ToArray(), System.StringSplitOptions.None);
            for(int i = 0; i < records.Length; i++) {
                if(string.IsNullOrWhiteSpace(records[i]) || records[i].StartsWith("//")) {
                    continue;
                }
                string key      = "None";
                string value    = "None";
                string[] datasplit    = records[i].Split('＝');
                if(datasplit != null && datasplit.Length >= 2) {
                    key     = datasplit[0] == null ? "hint_01" : datasplit[0];
                    key     = datasplit[0].Replace("\r", string.Empty).Replace("\n", string.Empty);
                    value   = datasplit[1].TrimEnd('\n');
                    value   = value.Replace("0x0A", "\n");
                }
                Debug.LogFormat("[{0}]---------->{1}", key, value);
                if(!datas.ContainsKey(key)) {
                    datas.Add(key, value);
                }
                else {
                    datas[key] = value;
                }
            }
            DataDebugLog();
        }

        /// <summary>
        /// 문서 분할 프로세스
        /// </summary>
        public delegate void DeserializeProcess(string data);

    }
    
}
