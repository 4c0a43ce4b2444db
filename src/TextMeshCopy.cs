using UnityEngine;

public class TextMeshCopy : MonoBehaviour {

	[SerializeField] TextMesh meshfrom;
	[SerializeField] TextMesh meshto;

	// Update is called once per frame
	void Update () {
		if (meshfrom == null || meshto == null) {
			return;
		}
		if (meshto.text != meshfrom.text) {
			meshto.text = meshfrom.text;
		}
	}
}
