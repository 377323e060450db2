/*
 * Keeps a preview model and a texture for a screen rectangle, and turns the model by horizontal
 * dragging. SetModel applies the starting turn and creates the texture once. Update must run every
 * frame, and it reads mouse positions in the same top-left coordinates as viewRect. Free destroys
 * the texture and drops the model reference.
 */
using UnityEngine;

/// <summary>
/// 模型预览：把模型画进贴图 RenderTarget，在预览区内左右拖动旋转模型
/// 没有渲染器：RenderTarget 是空白贴图，设置模型后才有；height/distance/scale 是预览镜头的取景参数
/// </summary>
public class ModelView
{
	const float ROTATE_SPEED = 0.5f;	//每像素旋转角度

	private Rect viewRect;		//预览区（屏幕坐标）
	private GameObject model;
	private int texWidth;
	private int texHeight;
	private Texture2D renderTarget;
	private bool dragging;
	private float lastX;

	public Texture RenderTarget { get { return renderTarget; } }

	public ModelView(Rect rect, GameObject obj, float height, float distance, ViewMode mode = ViewMode.RenderBufferMode,
		float scale = 0.7f, int width = 512, int heightPx = 512, float angle = 0f)
	{
		viewRect = rect;
		texWidth = width;
		texHeight = heightPx;
		SetModel(obj, height, distance, angle);
	}

	/// <summary>
	/// 设置预览的模型，angle 为初始转角
	/// </summary>
	public void SetModel(GameObject obj, float height, float distance, float angle = 0f)
	{
		model = obj;
		if (model == null)
			return;
		if (angle != 0f)
			model.transform.Rotate(Vector3.up, angle);
		// The texture is created only once and reused when a later SetModel swaps the model.
		if (renderTarget == null)
			renderTarget = new Texture2D(texWidth, texHeight);
	}

	/// <summary>
	/// 拖动旋转
	/// </summary>
	public void Update()
	{
		if (model == null)
		{
			dragging = false;
			return;
		}
		Vector2 mouse = Control.inputManager.ScaledScreenMousePosition;
		// A drag can start only with a press inside the rectangle. After that it follows the mouse
		// even outside the rectangle until the button is released.
		if (Input.GetMouseButtonDown(0) && viewRect.Contains(mouse))
		{
			dragging = true;
			lastX = mouse.x;
		}
		if (dragging && Input.GetMouseButton(0))
		{
			// Dragging 40 pixels right turns the model -20 degrees about its own up axis. lastX
			// moves on each frame, so only the change since the last frame counts.
			model.transform.Rotate(Vector3.up, -(mouse.x - lastX) * ROTATE_SPEED);
			lastX = mouse.x;
		}
		if (Input.GetMouseButtonUp(0))
			dragging = false;
	}

	public void Free()
	{
		if (renderTarget != null)
			Object.Destroy(renderTarget);
		renderTarget = null;
		model = null;
	}
}
