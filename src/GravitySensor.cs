/*
 * Moves this object's local x and y from device tilt each frame, keeping z as placed.
 */
using UnityEngine;

/// <summary>
/// 试过用MonoSingle来做重力感应，发现不太方便，只好武断地按传统方式来开发
/// "传统方式"的缺点就是：
/// 不能保证在任意场景都稳定运行，必须摆放、定位正确
/// </summary>
public class GravitySensor : MonoBehaviour 
{
	//水平、垂直
	private float x, y;

	//限定整体轴的范围
	private float cross_x = 60;
    private float cross_y = 10;

    //电脑测试触屏操作记录鼠标按下的位置
    Vector3 startPos = Vector3.zero;

    // Update is called once per frame
    void Update () 
	{
		// Readings are added, not assigned, so a held tilt keeps moving the object until it
		// reaches the limits.
		x += Input.acceleration.x;
		y += -Input.acceleration.y;
		
		// Limits are ±60 horizontally and ±10 vertically; for example x at 59.5 plus a reading of
		// 0.8 stops at 60.
		x = Mathf.Clamp(x, -cross_x, cross_x);
		y = Mathf.Clamp(y, -cross_y, cross_y );

        Vector3 okPos = transform.localPosition;
        okPos.x = x;
        okPos.y = y;
        transform.localPosition = okPos;

    }

    void DesktopInput() //windows电脑触屏设置位置
    {
        if(Input.GetMouseButtonDown(0))
        {
            startPos = Input.mousePosition;
        }

        if (Input.GetMouseButton(0))
        {
            transform.position += Vector3.Lerp(Vector3.zero, Input.mousePosition - startPos, Time.deltaTime);
            Debug.LogError("Pos:" + transform.position);
        }
    }

    void OnGUI()
    {
        if (Application.isEditor)
        {
        }
    }

}
