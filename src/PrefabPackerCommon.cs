/*
 * Shared helpers for texture packing. ShouldSkipMaterial filters out materials that cannot go into
 * an atlas. BundleAndPackMaterials splits the accepted materials into groups sized to fit one
 * atlas each and hands every group to a caller-supplied PackMethod, which records a replacement
 * material and a UV rectangle for each original material. BundleAndPackMaterials relies on
 * ShouldSkipMaterial having run first, since it casts each main texture to Texture2D and needs
 * none larger than MaxAtlasSize.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Serializable so lists of these can be edited in the inspector; filtering compares only the
/// Shader or Texture field.
/// </summary>
[Serializable]
public class IgnoredShader
{
    public Shader Shader;
    public string Note;
}

[Serializable]
public class IgnoredTexture
{
    public Texture2D Texture;
    public string Note;
}


public class PrefabPackerCommon
{
    /// <summary>
    /// With ForceSingleAtlas every material goes to one packer call whatever the sizes; otherwise
    /// groups are formed by a size budget. All calls write into the same result dictionary, and an
    /// empty list makes none.
    /// </summary>
    public static void BundleAndPackMaterials(List<Material> materials, Dictionary<Material, MatUVPair> result, int MaxAtlasSize, bool ForceSingleAtlas, List<ShaderSetting> shaderSettings, PackMethod packer)
    {
        if (materials.Count > 0)
        {
            if (ForceSingleAtlas)
            {
                packer(materials, result, shaderSettings);
            }
            else
            {
                List<MatDetails> matDetails = new List<MatDetails>(materials.Count);
                for (int i = 0; i < materials.Count; i++)
                {
                    MatDetails md = new MatDetails();
                    md.Mat = materials[i];

                    // A null or non-Texture2D main texture would throw here; ShouldSkipTexture
                    // turns such materials away first.
                    md.MainTex = (Texture2D)materials[i].mainTexture;
                    md.largerDimension = md.MainTex.height > md.MainTex.width ? md.MainTex.height : md.MainTex.width;
                    md.smallerDimension = md.MainTex.height < md.MainTex.width ? md.MainTex.height : md.MainTex.width;


                    matDetails.Add(md);
                }


                // Squares come first, then larger side descending, so each pass tries the biggest
                // pieces first: 512², 1024x256 and 2048² sort as 2048², 512², 1024x256.
                matDetails.Sort(delegate(MatDetails x, MatDetails y)
                {
                    if (x.isSquare != y.isSquare)
                    {
                        if (x.isSquare && !y.isSquare)
                            return -1;
                        else
                            return 1;
                    }
                    return y.largerDimension - x.largerDimension;
                });


                int atlasPixles = MaxAtlasSize * MaxAtlasSize;
                List<List<Material>> packAmmounts = new List<List<Material>>();

                while (matDetails.Count > 0)
                {
                    List<Material> matsForNewAtlas = new List<Material>();
                    packAmmounts.Add(matsForNewAtlas);

                    // Stays true until a square is met in this pass. Until then each texture costs
                    // its smaller side against a budget of MaxAtlasSize rows; afterwards it costs
                    // its larger side squared against MaxAtlasSize² pixels. Since squares sort
                    // first, a pass with any square uses pixel costs throughout.
                    bool onlySquares = true;
                    int remainingPixels = atlasPixles;
                    int remainingRows = MaxAtlasSize;


                    foreach (MatDetails md in matDetails)
                    {
                        bool alreadyPacked = false;

                        // A material whose main texture is already in this atlas joins at no cost,
                        // sharing that region.
                        foreach (Material m in matsForNewAtlas)
                        {
                            if (m.mainTexture == md.MainTex)
                            {
                                alreadyPacked = true;
                                matsForNewAtlas.Add(md.Mat);
                                break;
                            }
                        }

                        if (!alreadyPacked)
                        {
                            if (md.isSquare)
                                onlySquares = false;

                            if (onlySquares)
                            {
                                // With MaxAtlasSize 4096, a 2048x512 and then a 1024x256 cost 512
                                // and 256 rows, leaving 3328.
                                int addedRows = md.smallerDimension;

                                if (addedRows <= remainingRows)
                                {
                                    matsForNewAtlas.Add(md.Mat);
                                    remainingRows -= addedRows;
                                }
                            }
                            else
                            {
                                // With MaxAtlasSize 4096, four 2048² textures use 4 × 4,194,304 =
                                // 16,777,216 pixels, the whole budget, so a following 1024² waits
                                // for the next atlas. Entries that do not fit are passed over, so
                                // smaller ones later can still fill in.
                                int addedPixels = md.largerDimension * md.largerDimension;
                                if (addedPixels <= remainingPixels)
                                {
                                    matsForNewAtlas.Add(md.Mat);
                                    remainingPixels -= addedPixels;
                                }
                            }
                        }
                    }

                    //because I didnt understand c#, the below code wont complete while iterating will there are changes to the list we are iterating.
                    //Probly could do something where you make a copy an make the changes to the original, but this also works.
                    foreach (Material m in matsForNewAtlas)
                    {
                        Material mat = m;
                        // Drops every entry for this material, repeats included. The first entry
                        // of a pass always fits when no texture exceeds MaxAtlasSize, so the list
                        // shrinks each pass and the loop ends.
                        matDetails.RemoveAll(md => md.Mat == mat);
                    }
                }

                foreach (List<Material> newAtlas in packAmmounts)
                {
                    packer(newAtlas, result, shaderSettings);
                }
            }
        }
    }

    /// <summary>
    /// Returns the distinct elements of a one-dimensional array in first-seen order, as an array of
    /// the input's element type so callers can cast it back: int[] {0, 1, 2, 2, 1, 3} gives {0, 1,
    /// 2, 3}.
    /// </summary>
    public static System.Array DeleteDuplicates(System.Array arr)
    {
        if (arr.Rank != 1)
        {
            throw new System.ArgumentException("Multiple-dimension arrays are not supported");
        }

        Hashtable hashtable = new Hashtable(arr.Length * 2);
        ArrayList arraylist = new ArrayList();

        foreach (object item in arr)
        {
            if (!(hashtable.Contains(item)))
            {
                arraylist.Add(item);
                hashtable.Add(item, null);
            }
        }

        return arraylist.ToArray(arr.GetType().GetElementType());
    }


    /// <summary>
    /// Checks run in order and the first that matches decides. The scale/offset, colour, size and
    /// additional-texture cases also log a warning naming the game object.
    /// </summary>
    public static bool ShouldSkipMaterial(Material mat, GameObject go, bool skipNoTexture, int MaxAtlasSize, List<IgnoredTexture> IgnoredTextures, List<IgnoredShader> IgnoredShaders, List<ShaderSetting> shaderSettings)
    {
        bool skip = false;

        if (skipNoTexture && mat.mainTexture == null)
        {
            skip = true;
        }
        else if (ShouldSkipTexture(mat.mainTexture, IgnoredTextures))
        {
            skip = true;
        }
        else if (mat.shader == null)
        {
            skip = true;
        }
        else if (ShouldSkipShader(mat.shader, IgnoredShaders))
        {
            skip = true;
        }
        else if (mat.mainTextureScale != Vector2.one || mat.mainTextureOffset != Vector2.zero)
        {
            Debug.LogWarning(String.Format("Skipping material {0} of game object {1} because it has a texture, but the mainTextureScale is not 1 or mainTextureOffset is not 0.", mat, go), go);
            skip = true;
        }
        else if (mat.HasProperty("_Color") && mat.color != Color.white && mat.mainTexture != null)
        {
            Debug.LogWarning(String.Format("Skipping material {0} of game object {1} because it has a texture, but the main colour is not the generated texture colour. Consider baking the colour into the texture or excluding this game object from texture packing with the ExcludeFromTexturePack script.", mat, go), go);
            skip = true;
        }
        else
        {
            if (mat.mainTexture != null)
            {
                // Returns early, since a texture bigger than the atlas could never be placed.
                if (mat.mainTexture.height > MaxAtlasSize || mat.mainTexture.width > MaxAtlasSize)
                {
                    Debug.LogWarning(String.Format("Skipping material {0} of game object {1} because it has a texture, but the texture is greater than the max atlas size.", mat, go), mat.mainTexture);
                    skip = true;
                    return skip;
                }
            }



            string[] additionalTexture = new string[0];

            foreach (ShaderSetting ss in shaderSettings)
            {
                if (ss.Shader == mat.shader)
                {
                    additionalTexture = ss.AdditionalTextures;
                    break;
                }
            }


            // Each extra texture named for this shader must be a Texture2D the size of the main
            // texture. PackMaterials atlases each texture slot separately and uses the main
            // texture's rectangles for all slots.
            foreach (string textureName in additionalTexture)
            {
                Texture2D tex = mat.GetTexture(textureName) as Texture2D;

                if (tex == null)
                {
                    Debug.LogWarning(String.Format("Skipping material {0} of game object {1} because texture {2} is null or not a Texture2D.", mat, go, textureName), mat);
                    skip = true;
                    break;
                }
                if (tex.width != mat.mainTexture.width || tex.height != mat.mainTexture.height)
                {
                    Debug.LogWarning(String.Format("Skipping material {0} of game object {1} because texture {2} does not match the dimensions of the main texture", mat, go, textureName), mat);
                    skip = true;
                    break;
                }
            }

        }
        return skip;
    }

    /// <summary>
    /// Anything that is not a Texture2D, null included, is skipped, as is any texture on the ignore
    /// list, matched by reference.
    /// </summary>
    protected static bool ShouldSkipTexture(Texture tex, List<IgnoredTexture> IgnoredTextures)
    {
        Texture2D tex2D = tex as Texture2D;

        if (tex2D == null)
            return true;

        foreach (IgnoredTexture it in IgnoredTextures)
        {
            if (tex2D == it.Texture)
                return true;
        }

        return false;
    }

    protected static bool ShouldSkipShader(Shader shader, List<IgnoredShader> IgnoredShaders)
    {
        foreach (IgnoredShader igs in IgnoredShaders)
        {
            if (shader == igs.Shader)
                return true;
        }

        return false;
    }





    public class MatDetails
    {
        public Material Mat;
        public Texture2D MainTex;

        public int largerDimension;
        public int smallerDimension;

        public bool isSquare
        {
            get
            {
                return largerDimension == smallerDimension;
            }
        }
    }

    /// <summary>
    /// The packed material and where the original texture sits inside its atlas, in 0..1 UV units.
    /// </summary>
    public struct MatUVPair
    {
        public Material Mat;
        public Rect UVs;
    }

    public delegate void PackMethod(List<Material> materials, Dictionary<Material, MatUVPair> result, List<ShaderSetting> shaderSettings);
}
