/*
 * Keeps all save data in a static two-level map from file name to key to value, where the file
 * name is normally the active scene's name from SceneMerge. Set methods pass strings or objects to
 * DataUpdate, which also marks the file as changed. Get methods read the map and return the
 * caller's default when the file or key is missing. Flush writes each changed file to
 * SaveDataFolderPath/<name>.sav as lines of key→value, and Load reads every file in that folder
 * back, once per run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// セーブとデータ出力をサポートするユーティリティクラス
	/// </summary>
	public class SaveDataUtility
	{
		/// <summary>
		/// The outer key is a file name without extension and the inner key is a save key; values
		/// are boxed objects or strings, and every read goes through ToString.
		/// </summary>
		private static Dictionary<string, Dictionary<string, object>> savedatas = new Dictionary<string, Dictionary<string, object>>();
		private static Encoding enc_utf8 = new UTF8Encoding( false ); // ON:BOMつけない
		/// <summary>
		/// Names changed since the last Flush; only these files are written, each once however many
		/// of its keys changed.
		/// </summary>
		private static List<string> updatefiles = new List<string>();

		private static string _path;
		public static string SaveDataFolderPath
		{
			get
			{
				if (String.IsNullOrEmpty(_path))
				{
					StringBuilder pathSb = new StringBuilder();
					_path = pathSb.Append(Application.persistentDataPath).Append("/savedata").ToString();
				}
				return _path;
			}
		}

		/// <summary>
		/// セーブデータがあるかどうか
		/// </summary>
		public static bool IsSaveData
		{
			get{ return GetFileNames().Count >= 1; }
		}

		/// <summary>
		/// Set by Load and never cleared here, so later Load calls return without reading, even
		/// after InitData.
		/// </summary>
		public static bool IsLoad { get; private set; }

		/// <summary>
		/// bool型を保存
		/// </summary>
		public static void SetBool(string key, bool value)
		{
			DataUpdate (key, value);
		}
		/// <summary>
		/// 任意のファイルにbool型を保存
		/// </summary>
		public static void SetBool(string filename, string key, bool value)
		{
			DataUpdate(filename, key, value);
		}


		/// <summary>
		/// string型を保存
		/// </summary>
		public static void SetString(string key, string value)
		{
			DataUpdate(key, value);
		}

		public static void SetString(string filename, string key, string value)
		{
			DataUpdate(filename, key, value);
		}

		/// <summary>
		/// int型を保存
		/// </summary>
		public static void SetInt(string key, int value)
		{
			DataUpdate(key, value);
		}
		/// <summary>
		/// 任意のファイルにint型を保存
		/// </summary>
		public static void SetInt(string filename, string key, int value)
		{
			DataUpdate(filename, key, value);
		}

		/// <summary>
		/// float型を保存
		/// </summary>
		public static void SetFloat(string key, float value)
		{
			DataUpdate(key, value);
		}
		/// <summary>
		/// 任意のファイルにfloat型を保存
		/// </summary>
		
		public static void SetFloat(string filename, string key, float value)
		{
			DataUpdate(filename, key, value);
		}


		/// <summary>
		/// vector3を保存
		/// </summary>
		public static void SetVector3(string key, Vector3 value)
		{
			SetVector3(SceneMerge.GetActiveSceneName(), key, value);
		}

		/// <summary>
		/// Stored as "(x, y, z)", the form GetVector3 splits on commas; for example (1, 2.5, 0)
		/// becomes "(1, 2.5, 0)".
		/// </summary>
		public static void SetVector3(string filename, string key, Vector3 value)
		{
			StringBuilder vectorSb = new StringBuilder();
			vectorSb.Append("(").Append(value.x.ToString(CultureInfo.InvariantCulture));
			vectorSb.Append(", ").Append(value.y.ToString(CultureInfo.InvariantCulture));
			vectorSb.Append(", ").Append(value.z.ToString(CultureInfo.InvariantCulture)).Append(")");
			
			DataUpdate(filename, key, vectorSb.ToString());
		}

		/// <summary>
		/// Colorを保存
		/// </summary>
		public static void SetColor(string key, Color value)
		{
			// Color.ToString gives "RGBA(r, g, b, a)"; removing "RGBA" leaves "(r, g, b, a)" for
			// GetColor, with the precision ToString prints.
			DataUpdate(key, value.ToString().Replace("RGBA",string.Empty));
		}
		public static void SetColor(string filename, string key, Color value)
		{
			DataUpdate(filename, key, value.ToString().Replace("RGBA",string.Empty));
		}

		/// <summary>
		/// Transformを保存
		/// </summary>
		public static void SetTransform(string key, Transform value)
		{
			SetTransform(SceneMerge.GetActiveSceneName(), key, value);
		}

		/// <summary>
		/// Three "(x, y, z)" groups are joined by '+' in the order position, rotation, scale, which
		/// matches GetTransformData's index 0, 1, 2. For example, position (1, 2, 0), rotation (0,
		/// 0, 90) and scale (1, 1, 1) give "(1, 2, 0)+(0, 0, 90)+(1, 1, 1)".
		/// </summary>
		public static void SetTransform(string filename, string key, Transform value)
		{
			//position
			Vector3 pos = value.localPosition;
			StringBuilder posSb = new StringBuilder();
			posSb.Append("(").Append(pos.x.ToString(CultureInfo.InvariantCulture));
			posSb.Append(", ").Append(pos.y.ToString(CultureInfo.InvariantCulture));
			posSb.Append(", ").Append(pos.z.ToString(CultureInfo.InvariantCulture)).Append(")");

			//scale
			Vector3 scale = value.localScale;
			StringBuilder scaleSb = new StringBuilder();
			scaleSb.Append("(").Append(scale.x.ToString(CultureInfo.InvariantCulture));
			scaleSb.Append(", ").Append(scale.y.ToString(CultureInfo.InvariantCulture));
			scaleSb.Append(", ").Append(scale.z.ToString(CultureInfo.InvariantCulture)).Append(")");
			
			//rotation
			Vector3 rotate = value.localRotation.eulerAngles;
			StringBuilder roteSb = new StringBuilder();
			roteSb.Append("(").Append(rotate.x.ToString(CultureInfo.InvariantCulture));
			roteSb.Append(", ").Append(rotate.y.ToString(CultureInfo.InvariantCulture));
			roteSb.Append(", ").Append(rotate.z.ToString(CultureInfo.InvariantCulture)).Append(")");
			//回転と拡大が入れ替わっている
			StringBuilder transformSb = new StringBuilder();
			transformSb.Append(posSb.ToString()).Append("+");
			transformSb.Append(roteSb.ToString()).Append("+");
			transformSb.Append(scaleSb.ToString());
			
			DataUpdate(filename, key, transformSb.ToString());
		}

		public static bool HasKey(string key)
		{
			return HasKey(SceneMerge.GetActiveSceneName(), key);
		}
		public static bool HasKey(string filename, string key)
		{
			if (savedatas.ContainsKey(filename))
			{
				return savedatas[filename].ContainsKey(key);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// bool型を取得
		/// </summary>
		public static bool GetBool(string key, bool defaultvalue = false)
		{
			return GetBool(SceneMerge.GetActiveSceneName(), key, defaultvalue);
		}
		/// <summary>
		/// True only when the stored text is exactly "True", the form bool.ToString produces; any
		/// other stored text gives false, not the default.
		/// </summary>
		public static bool GetBool(string filename, string key, bool defaultvalue = false)
		{
			bool ret = defaultvalue;
			
			if (savedatas.ContainsKey(filename) && savedatas[filename].ContainsKey(key))
			{
				ret = savedatas[filename][key].ToString() == "True";
			}
			return ret;
		}
		/// <summary>
		/// With isand, the result is true only if every key is stored as true in the active scene;
		/// with no keys the result is true.
		/// </summary>
		public static bool GetBool(bool isand, params string[] keys)
		{
			bool ret = isand;
			for (int i = 0; i < keys.Length; i++)
			{
				if(isand)
				{
					ret &= GetBool(keys[i], false);
				}
				else
				{
					ret |= GetBool(keys[i], false);
				}
             }
			return ret;
		}

		/// <summary>
		/// string型を取得
		/// </summary>
		public static string GetString(string key, string defaultvalue)
		{
			return GetString(SceneMerge.GetActiveSceneName(), key, defaultvalue);
		}

		public static string GetString(string filename, string key, string defaultvalue)
		{
			string ret = defaultvalue;
			if (savedatas.ContainsKey(filename) && savedatas[filename].ContainsKey(key))
			{
				ret = savedatas[filename][key].ToString();
			}
			return ret;
		}
		
		/// <summary>
		/// int型を取得
		/// </summary>
		public static int GetInt(string key, int defaultvalue = 0)
		{
			return GetInt(SceneMerge.GetActiveSceneName(), key, defaultvalue);
		}
		/// <summary>
		/// Unparseable text gives 0 rather than the default, because TryParse sets its out value to
		/// 0 on failure; GetFloat behaves the same way.
		/// </summary>
		public static int GetInt(string filename, string key, int defaultvalue = 0)
		{
			int ret = defaultvalue;
			if (savedatas.ContainsKey(filename) && savedatas[filename].ContainsKey(key))
			{
				int retint = 0;
				int.TryParse(savedatas[filename][key].ToString(), out retint);
				ret = retint;
			}
			return ret;
		}

		/// <summary>
		/// float型を取得
		/// </summary>
		public static float GetFloat(string key, float defaultvalue = 0.0f)
		{
			return GetFloat(SceneMerge.GetActiveSceneName(), key, defaultvalue);
		}
		public static float GetFloat(string filename, string key, float defaultvalue = 0.0f)
		{
			float ret = defaultvalue;
			if (savedatas.ContainsKey(filename) && savedatas[filename].ContainsKey(key))
			{
				float retfloat = 0.0f;
				float.TryParse(savedatas[filename][key].ToString(), out retfloat);
				ret = retfloat;
			}
			return ret;
		}

		public static Vector3 GetLocalPos(string key, Vector3 defaultvalue)
		{
			return GetTransformData(SceneMerge.GetActiveSceneName() ,key, 0, defaultvalue);
		}
		public static Vector3 GetLocalPos(string filename, string key, Vector3 defaultvalue)
		{
			return GetTransformData(filename, key, 0, defaultvalue);
		}
		public static Quaternion GetLocalRote(string key, Vector3 defaultvalue)
		{
			return Quaternion.Euler(GetTransformData(SceneMerge.GetActiveSceneName() ,key, 1, defaultvalue));
		}
		public static Quaternion GetLocalRote(string filename, string key, Vector3 defaultvalue)
		{
			return Quaternion.Euler(GetTransformData(filename, key, 1, defaultvalue));
		}
		public static Vector3 GetLocalScale(string key, Vector3 defaultvalue)
		{
			return GetTransformData(SceneMerge.GetActiveSceneName(), key, 2, defaultvalue);
		}
		public static Vector3 GetLocalScale(string filename, string key, Vector3 defaultvalue)
		{
			return GetTransformData(filename, key, 2, defaultvalue);
		}

		/// <summary>
		/// An index outside 0 to 2 returns the default. The selected part, such as "(0, 0, 90)",
		/// goes through MultipleReplace and is split on commas, and any failed parse overwrites the
		/// -1 start value with 0. A stored value with fewer parts than index+1, or fewer than three
		/// numbers, throws IndexOutOfRangeException.
		/// </summary>
		private static Vector3 GetTransformData(string filename, string key, int index, Vector3 defaultvalue)
		{
			Vector3 ret = defaultvalue;

			if (savedatas.ContainsKey(filename) && index < 3 && index >= 0 && savedatas[filename].ContainsKey(key))
			{
				string[] l_roots = savedatas[filename][key].ToString().Split('+');


				if (!String.IsNullOrEmpty(l_roots[index]))
				{
					string[] vectors = MyExtention.MultipleReplace(l_roots[index],string.Empty, "(", ")", " ").Split(',');
					float x = -1f;
					float y = -1f;
					float z = -1f;
					float.TryParse(vectors[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
					float.TryParse(vectors[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
					float.TryParse(vectors[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z);

					ret = new Vector3(x,y,z);
				}
			}
			return ret;
		}


		/// <summary>
		/// Vector3を取得
		/// </summary>
		public static Vector3 GetVector3(string key)
		{
			return GetVector3(key, Vector3.zero);
		}
		public static Vector3 GetVector3(string key, Vector3 defaultvalue)
		{
			return GetVector3(SceneMerge.GetActiveSceneName(), key, defaultvalue);
		}		
		/// <summary>
		/// Parses straight into ret's fields, so a failed component becomes 0 while the others keep
		/// their parsed values; fewer than three comma parts throws.
		/// </summary>
		public static Vector3 GetVector3(string filename, string key, Vector3 defaultvalue)
		{
            Vector3 ret = defaultvalue;
			if (savedatas.ContainsKey(filename) && savedatas[filename].ContainsKey(key))
			{
				string[] vectors = MyExtention.MultipleReplace(savedatas[filename][key].ToString(),string.Empty, "(", ")", " ").Split(',');
                float.TryParse(vectors[0], NumberStyles.Float, CultureInfo.InvariantCulture, out ret.x);
                float.TryParse(vectors[1], NumberStyles.Float, CultureInfo.InvariantCulture, out ret.y);
                float.TryParse(vectors[2], NumberStyles.Float, CultureInfo.InvariantCulture, out ret.z);
			}
			return ret;
		}

		/// <summary>
		/// Colorを取得
		/// </summary>
		public static Color GetColor(string key)
		{
			return GetColor(key, Color.white);
		}
		public static Color GetColor(string filename, string key)
		{
			return GetColor(filename, key, Color.white);
		}
		public static Color GetColor(string key, Color defaultvalue)
		{
			return GetColor(SceneMerge.GetActiveSceneName(), key, defaultvalue);
		}

		/// <summary>
		/// Needs four comma-separated numbers, so a value without an alpha part throws; a bad
		/// number sets that channel to 0.
		/// </summary>
		public static Color GetColor(string filename, string key, Color defaultvalue)
		{
			Color ret = defaultvalue;

			if (savedatas.ContainsKey(filename) && savedatas[filename].ContainsKey(key))
			{
				string[] rgba = MyExtention.MultipleReplace(savedatas[filename][key].ToString(),string.Empty, "(", ")", " ").Split(',');
				float.TryParse(rgba[0], NumberStyles.Float, CultureInfo.InvariantCulture, out ret.r);
				float.TryParse(rgba[1], NumberStyles.Float, CultureInfo.InvariantCulture, out ret.g);
				float.TryParse(rgba[2], NumberStyles.Float, CultureInfo.InvariantCulture, out ret.b);
				float.TryParse(rgba[3], NumberStyles.Float, CultureInfo.InvariantCulture, out ret.a);
			}
			return ret;
		}

		/// <summary>
		/// 更新された場所のファイルファイルを記録
		/// </summary>
		private static void UpdateFile(string filename)
		{
			if (!updatefiles.Contains(filename))
			{
				updatefiles.Add(filename);
			}
		}


		private static void DataUpdate(string key, object value)
		{
			DataUpdate(SceneMerge.GetActiveSceneName(), key, value);
		}
		/// <summary>
		/// There are three cases. An unknown file gets a new map holding value.ToString(), and an
		/// unknown key is added as the object itself. A known key is replaced when != (a reference
		/// comparison on object) sees a different object. Each case records the file in
		/// updatefiles.
		/// </summary>
		private static void DataUpdate(string filename, string key, object value)
		{
			if(savedatas.ContainsKey(filename))
			{
				if(savedatas[filename].ContainsKey(key))
				{
					//データの更新
					if(savedatas[filename][key] !=  value)
					{
						UpdateFile(filename);
						savedatas[filename][key] =  value;
					}
				}
				else
				{
					UpdateFile(filename);
					savedatas[filename].Add(key, value);
				}
			}
			else
			{
				UpdateFile(filename);
				//ファイル内にデータがまだ無い
				Dictionary<string,object> data = new Dictionary<string,object>();
				data.Add(key, value.ToString());
				savedatas.Add(filename, data);

			}
		}


		public static bool Delete(string key)
		{
			return Delete(SceneMerge.GetActiveSceneName(), key);
		}
		/// <summary>
		/// Removes the in-memory entry and marks the file, so the next Flush drops the key from
		/// the .sav file.
		/// </summary>
		public static bool Delete(string filename, string key)
		{
			if (savedatas.ContainsKey(filename) && savedatas[filename].ContainsKey(key))
			{
				UpdateFile(filename);
				return savedatas[filename].Remove(key);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 現在のセーブデータすべてを書き込む
		/// </summary>
		public static void Flush()
		{
			WriteFile(null, null);
		}

		public static void Load()
		{
			if(!IsLoad)
			{
				IsLoad = true;
			}
			else{
				return;
			}
			ReadFile();
		}


		/// <summary>
		/// Names from GetFileNames already include their extension, so none is appended before
		/// deleting.
		/// </summary>
		public static void InitData()
		{
			savedatas.Clear();
			updatefiles.Clear();

			List<string> filenames = GetFileNames();
			for (int i = 0; i < filenames.Count; i++)
			{
				string path =  PublicMethod.StringBuild(SaveDataFolderPath, "/", filenames[i]);
				if (File.Exists(path))
				{
					File.Delete(path);
				}
			}
		}
		/// <summary>
		/// Takes names without extension and appends .sav, removing each name from memory and from
		/// disk; absent names are skipped.
		/// </summary>
		public static void InitData(params string[] filenames)
		{

			for (int i = 0; i < filenames.Length; i++)
			{
				string path  = PublicMethod.StringBuild(SaveDataFolderPath, "/", filenames[i], ".sav");
				if(savedatas.ContainsKey(filenames[i]))
				{
					savedatas.Remove(filenames[i]);
				}
				updatefiles.Remove(filenames[i]);
				if (File.Exists(path))
				{
					File.Delete(path);
				}
			}
		}

		/// <summary>
		/// Each file in updatefiles is rewritten whole from memory, one key→value line per entry,
		/// so keys removed from memory disappear from that file; a non-null path sends every file
		/// to that single path.
		/// </summary>
		private static void WriteFile(string path, string datavalue)
		{
			List<string> filenames = GetFileNames();
			for (int i = 0; i < updatefiles.Count; i++)
			{
				string tempname = updatefiles[i];
				List<KeyValuePair<string, object>> l_datas = savedatas[tempname].ToList();
				StringBuilder datasb = new StringBuilder();
				for (int n = 0; n < l_datas.Count; n++)
				{
					string key = l_datas[n].Key;
					object value = l_datas[n].Value;
					datasb.Append(key).Append("→").AppendLine(value.ToString());
				}
				string writepath = PublicMethod.StringBuild(SaveDataFolderPath, "/", tempname, ".sav");
				if(path != null)
				{
					writepath = path;
				}

				string writevalue = string.Empty;
				if(datavalue ==  null)
				{
					writevalue = datasb.ToString();
				}
				File.WriteAllText(writepath, writevalue, enc_utf8);
			}
			updatefiles.Clear();
		}

		/// <summary>
		/// Replaces all in-memory data with the folder's contents. Each line is split on '→' into
		/// key and value, the value is kept as a string, and a repeated key keeps its first value.
		/// A line without '→' continues the value of the line before it (a value holding a line
		/// break).
		/// </summary>
		private static void ReadFile()
		{
			List<string> filenames = GetFileNames();
			savedatas.Clear();
			
			for (int i = 0; i < filenames.Count; i++)
			{
				string path = PublicMethod.StringBuild(SaveDataFolderPath, "/", filenames[i]);
				if(File.Exists(path))
				{
					string[] strAry = File.ReadAllLines(path, enc_utf8);
					Dictionary<string, object> data = new Dictionary<string, object>();
					string lastkey = null;
					for (int n = 0; n < strAry.Length; n++)
					{
						string[] keyvalue = strAry[n].Split('→');
						if (keyvalue.Length < 2)
						{
							// 改行を含む値の続きの行
							if (lastkey != null) data[lastkey] += "\n" + strAry[n];
							continue;
						}
						string retrieveKey = keyvalue[0];
						string retrieveValue = keyvalue[1];
						lastkey = data.ContainsKey(retrieveKey) ? null : retrieveKey;
						if(!data.ContainsKey(retrieveKey))
						{
							data.Add(retrieveKey, retrieveValue);
						}
					}
					// Files are keyed by name without extension, and GetFileNames lists names in
					// descending order; so "Stage1.sav" is read before "Stage1.bak", and the .sav
					// data is kept.
					string filenameWE = Path.GetFileNameWithoutExtension(filenames[i]);
					if (!savedatas.ContainsKey(filenameWE))
					{
						savedatas.Add(filenameWE, data);
					}
				}
			}
		}

		public static List<string> GetFileNames()
		{
			string path = Path.GetDirectoryName(PublicMethod.StringBuild(SaveDataFolderPath, "/"));
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			
			// Subfolders are searched too, but only bare file names are kept, and callers rebuild
			// paths directly under the save folder.
			List<string> filenames = Directory.GetFiles(SaveDataFolderPath, "*", SearchOption.AllDirectories).ToList();			
			
			
			//パスからファイル名をとる
			for (int i = 0; i < filenames.Count; i++)
			{
				filenames[i] = Path.GetFileName(filenames[i]);
			}
			
			filenames.RemoveAll(element => element.Contains("DS_Store"));
			// Sorts in descending order by swapping the arguments to string.Compare.
			filenames.Sort((a, b) => string.Compare(b, a));

			return filenames;
		}	
		
	}
}
