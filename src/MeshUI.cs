/*
 * At start, hands itself by SendMessage to the scene object named SpriteCamera, if one is found,
 * so it can be rescaled to the screen.
 */
using UnityEngine;

class MeshUI : MonoBehaviour
{
    public void Start()
    {
        GameObject objSpriteCam = GameObject.Find("SpriteCamera");
        if (objSpriteCam)
        {
            objSpriteCam.SendMessage("SetTransformGameObject", this);
        }
    }
}
