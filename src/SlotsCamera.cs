/*
 * Places the camera at a spot picked once in Awake, from the start mode and multi-display flag of
 * the _3DSlotsWrapper singleton, then eases it there every frame while autoMoveCamera is on. Only
 * Hybrid mode picks a spot; in other modes targetPosition keeps its zero default. Awake reads
 * _3DSlotsWrapper.Instance, so that singleton must already be assigned.
 */
using UnityEngine;

/// <summary>
/// This script is attached to the camera that points at the slot machine.
/// </summary>
[RequireComponent(typeof(Camera))]
public class SlotsCamera : MonoBehaviour
{
	[Header("Multi Screen")]
	public Vector3 multiScreenPosition;
	[Header("Single Screen")]
	public RenderTexture renderTexture;

	public GameObject slotsBackground;
	public Vector3 singleScreenPosition;

	private Camera slotsCamera;
	private Vector3 targetPosition;
	[Range(0, 10)]
	public float moveSpeed = 5;

	[Header("Debug")]
	public bool autoMoveCamera = true;

	void Awake()
	{
		slotsCamera = GetComponent<Camera>();
		if (_3DSlotsWrapper.Instance.startMode == ZaldaLor._3DSlots.GamePlayModes.Hybrid && _3DSlotsWrapper.Instance.useMultiDisplay)
		{
			slotsBackground.SetActive(true);
			targetPosition = multiScreenPosition;
		}
		else if (_3DSlotsWrapper.Instance.startMode == ZaldaLor._3DSlots.GamePlayModes.Hybrid && !_3DSlotsWrapper.Instance.useMultiDisplay)
		{
			slotsBackground.SetActive(false);
			targetPosition = singleScreenPosition;
		}

		if (renderTexture)
		{
			slotsCamera.targetTexture = renderTexture;
		}
	}

	void Update()
	{
		if (autoMoveCamera)
		{
			UpdateCameraPosition();
		}
	}

	/// <summary>
	/// Determines how the camera is positioned based on the gameplay and screen configuration.
	/// </summary>
	private void UpdateCameraPosition()
	{
		if (transform.position == targetPosition)
		{
			return;
		}
		if (transform.position != targetPosition)
		{
			// Each frame covers the fraction Time.deltaTime * moveSpeed of the remaining gap; at
			// moveSpeed 5 and deltaTime 0.02 that is 10%.
			transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, Time.deltaTime * moveSpeed);
			// The lerp only ever shrinks the gap, so snap to the target once it is within 0.1
			// units.
			if (Vector3.Distance(transform.position, targetPosition) < 0.1f)
			{
				transform.position = targetPosition;
			}
		}
	}
}
