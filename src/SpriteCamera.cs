/*
 * Fits screen-space UI to the device resolution. Awake computes scale factors against the design
 * size in Define, centres the given transform on the screen, and sets the camera's orthographic
 * size from the screen height. The private handlers, reached by SendMessage, multiply the position
 * and scale of a sprite text or a MeshUI by those factors.
 */
using UnityEngine;

public class SpriteCamera : MonoBehaviour
{
    public Camera m_camParent;
    public Transform m_trsPosition;

    private float m_fScaleX = 1.0f;
    private float m_fScaleY = 1.0f;

    void Awake()
    {
        float fScreenWidth = Screen.width;
        float fScreenHeight = Screen.height;

        Define.Log("Screen width  = " + fScreenWidth + " Height = " + fScreenHeight);

        // A screen twice the design width gives a horizontal factor of 2.
        m_fScaleX = fScreenWidth / Define.SCREEN_WIDTH;
        m_fScaleY = fScreenHeight / Define.SCREEN_HEIGHT;

        Define.Log("Screen ScaleX = " + m_fScaleX + " ScaleY = " + m_fScaleY);

        Vector3 v3Pos = new Vector3(fScreenWidth / 2, fScreenHeight / 2, m_trsPosition.position.z);
        m_trsPosition.position = v3Pos;

        // The orthographic size is half the view height, so the view is Screen.height units tall.
        m_camParent.orthographicSize = fScreenHeight / 2;
    }

    public float GetScaleX()
    {
        return m_fScaleX;
    }

    public float GetScaleY()
    {
        return m_fScaleY;
    }

    /// <summary>
    /// A null argument is ignored. Anything else must be a SpriteText, or the cast throws.
    /// </summary>
    private void SetTransformSpriteText(object objSprite)
    {
        if (objSprite == null)
        {
            return;
        }

        SpriteText spriteText = (SpriteText)objSprite;
        Vector3 v3Pos = spriteText.transform.position;
        v3Pos.x = v3Pos.x * m_fScaleX;
        v3Pos.y = v3Pos.y * m_fScaleY;
        spriteText.transform.position = v3Pos;

        Vector3 v3Scale = spriteText.transform.localScale;
        v3Scale.x = v3Scale.x * m_fScaleX;
        v3Scale.y = v3Scale.y * m_fScaleY;
        spriteText.transform.localScale = v3Scale;
    }

    private void SetTransformGameObject(object objSprite)
    {
        if (objSprite == null)
        {
            return;
        }

        MeshUI meshUI = (MeshUI)objSprite;
        Vector3 v3Pos = meshUI.transform.position;
        v3Pos.x = v3Pos.x * m_fScaleX;
        v3Pos.y = v3Pos.y * m_fScaleY;
        meshUI.transform.position = v3Pos;

        Vector3 v3Scale = meshUI.transform.localScale;
        v3Scale.x = v3Scale.x * m_fScaleX;
        // For a MeshUI the vertical factor is applied to local z, where the sprite-text handler
        // uses y.
        v3Scale.z = v3Scale.z * m_fScaleY;
        meshUI.transform.localScale = v3Scale;
    }

    /// <summary>
    /// A far clip of 1 hides everything more than one unit from the camera; 1000 restores the view.
    /// </summary>
    public void SetVisual(bool isActive)
    {
        if (!isActive)
        {
            m_camParent.farClipPlane = 1.0f;
        }
        else
        {
            m_camParent.farClipPlane = 1000.0f;
        }
    }
}
