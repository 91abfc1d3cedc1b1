/*
 * On start, puts the chosen texture on the body renderer, then shows or hides five accessory
 * renderers according to the boolean flags. Each flag maps to a fixed slot in CharBodyParts, so
 * that array needs at least five entries.
 */
using UnityEngine;

public class CharDeathStyleManager : MonoBehaviour
{
    /// <summary>
    /// CharTextureNum indexes this array; when it is empty, the body keeps whatever texture it
    /// already had.
    /// </summary>
    public Texture[] CharTextures;
    public int CharTextureNum;

    public Renderer CharBody;
    public Renderer[] CharBodyParts;
    public bool Amameh;
    public bool ClothHat;
    public bool MetalHat;
    public bool Glasses;
    public bool Gun;

    // Start is called before the first frame update
    void Start()
    {
        if (CharTextures.Length != 0)
        {
            CharBody.material.mainTexture = CharTextures[CharTextureNum];
        }
        

        // Slot 0 follows Amameh; slots 1 to 4 follow ClothHat, MetalHat, Glasses and Gun in that
        // order.
        if (Amameh)
        {
            CharBodyParts[0].enabled = true;
        }
        else
        {
            CharBodyParts[0].enabled = false;
        }
        if (ClothHat)
        {
            CharBodyParts[1].enabled = true;
        }
        else
        {
            CharBodyParts[1].enabled = false;
        }
        if (MetalHat)
        {
            CharBodyParts[2].enabled = true;
        }
        else
        {
            CharBodyParts[2].enabled = false;
        }
        if (Glasses)
        {
            CharBodyParts[3].enabled = true;
        }
        else
        {
            CharBodyParts[3].enabled = false;
        }
        if (Gun)
        {
            CharBodyParts[4].enabled = true;
        }
        else
        {
            CharBodyParts[4].enabled = false;
        }
    }
}
