// Stand-in for NGUI's UITexture: a widget showing a whole texture through a material.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Texture m_texture;
    [SerializeField] Material m_material;

    public Texture mainTexture
    {
        get { return m_texture; }
        set
        {
            m_texture = value;
            SetMChange(true);
        }
    }

    public Material material
    {
        get { return m_material; }
        set
        {
            m_material = value;
            SetMChange(true);
        }
    }
}
