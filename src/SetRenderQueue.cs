/*
 * On each enable, sets this object's MeshRenderer material render queue to the serialized value,
 * when a MeshRenderer is present.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour {
	[SerializeField] private int m_renderQueue;

	void OnEnable() {
		MeshRenderer mUIRenderer = GetComponent<MeshRenderer>();
		
		if (mUIRenderer != null) {
			mUIRenderer.material.renderQueue = m_renderQueue;
		}
	}
}
