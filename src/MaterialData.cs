/*
 * Pairs one renderer material slot with one material path per skin.
 */
using System;

[Serializable]
public class MaterialData {
    public int m_MaterialIndex;
    public string[] m_MaterialsToLoad;
}
