/*
 * Renders the surroundings into a cubemap render texture from a hidden, disabled child camera and
 * passes that texture to this renderer's shared material as _Cube. OnEnable builds the camera and
 * texture once and renders all faces. While Updating is set, LateUpdate refreshes either every
 * face or one face per frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RealtimeCubemap : MonoBehaviour {
	public bool Updating;
	public int cubemapSize = 64;
	public bool oneFacePerFrame;
	public float nearPlane = 1;
	public float farPlane = 500;
	
	public Vector3 camPosition;
	
	private Camera cam;
	private RenderTexture rtex;
	private GameObject go;
	
	private void OnEnable () {
		if (!cam) {
			//Create camera for rendering
			go = new GameObject( "CubemapCamera", typeof( Camera ) );
			go.hideFlags = HideFlags.HideAndDontSave;
			go.transform.parent = transform;
			go.transform.position = Vector3.zero + camPosition;
			go.transform.rotation = Quaternion.identity;
			cam = go.camera;
			cam.nearClipPlane = nearPlane;
			cam.farClipPlane = farPlane;
			cam.enabled = false;
		}
		if (!rtex) {
			//Create cubemap for rendering
			rtex = new RenderTexture( cubemapSize, cubemapSize, 16 );
			rtex.isCubemap = true;
			rtex.hideFlags = HideFlags.HideAndDontSave;
			renderer.sharedMaterial.SetTexture("_Cube", rtex);	//Pass Texture to Shader
		}
		// 63 has all six face bits set, so the cubemap is filled completely as soon as it exists.
		UpdateCubemap(63);
	}
	
	private void LateUpdate () {
	if(!Updating) return;
		if (oneFacePerFrame) {
			// The face cycles with the frame count: frame 8 gives 8%6 = 2 and mask 1<<2 = 4, so
			// each face is refreshed once every six frames.
			int frame = Time.frameCount%6;	
			int faceToRender = 1<<frame;
			UpdateCubemap(faceToRender);
		} else {
			UpdateCubemap(63);
		}
	}
	
	private void UpdateCubemap (int faceMask) {
	print("test");
		cam.RenderToCubemap(rtex,faceMask);
	}
	
	private void OnDisable () {
		DestroyImmediate( cam );
		Destroy( go );
		DestroyImmediate( rtex );
	}
}
