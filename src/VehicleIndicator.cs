/*
 * Moves and turns a minimap marker to follow the object tagged Vehicle. It maps the vehicle's
 * world x and z into the marker's local position, and its heading into a z rotation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VehicleIndicator : MonoBehaviour
{
    private RectTransform IndicatorRect;
    public RectTransform MinimapRect;
    public Transform Target;
    private float MoveStep;
    private float IndStartRectPosX;
    private float IndStartRectPosY;
    private float MinimapWidth;
    private float MinimapHeight;
    
    void Start () 
    {
        IndicatorRect = GetComponent<RectTransform>();
        Target = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<Transform>();
        MinimapWidth = MinimapRect.rect.width;
        MinimapHeight = MinimapRect.rect.height;
        IndStartRectPosX = MinimapRect.localPosition.x + MinimapWidth / 2;
        IndStartRectPosY = MinimapRect.localPosition.y - MinimapHeight / 2;
        // A 200-wide minimap and 20-wide marker give 200 / 2 / 20 = 5, so a vehicle at world x 50
        // moves the marker 10 units from the start point.
        MoveStep = MinimapRect.rect.width / 2 / IndicatorRect.rect.width;
    }
 
    void Update () 
    {
        if(!Target)
            return;

        IndicatorRect.localPosition = new Vector2(IndStartRectPosX + Target.transform.position.x / MoveStep,
            IndStartRectPosY + Target.transform.position.z / MoveStep);
        
        // Yaw is negated because a positive y rotation turns clockwise seen from above, while a
        // positive z rotation on screen turns counterclockwise.
        IndicatorRect.localRotation = Quaternion.Euler(0,0, Target.rotation.eulerAngles.y * -1);
    }
}
