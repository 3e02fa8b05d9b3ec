/*
 * Builds texture atlases at runtime for the meshes under this object. Init gathers child
 * MeshFilters, filters their materials through PrefabPackerCommon.ShouldSkipMaterial and groups
 * the accepted ones by shader. It packs each group with PackMaterials through
 * BundleAndPackMaterials, then swaps each submesh's material for the packed one and remaps that
 * submesh's UVs into its atlas rectangle. Generated materials and atlas textures are kept in lists
 * owned by this component and destroyed in OnDestroy. Init runs once; a second call logs an error
 * and returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Options for one shader, found by reference match on the Shader field.
/// </summary>
[Serializable]
public class ShaderSetting
{
    public Shader Shader;
    [Tooltip("Should be true for lightmapped shaders. When true, UV2 will be copied from UV1 if they don't already exist.")]
    public bool UsesUV2;

    [Tooltip("The identifying names of any textures this shader uses, other than the \"main\" texture.")]
    public string[] AdditionalTextures;

    public FilterMode FilterMode = FilterMode.Bilinear;

    [Tooltip("Use this to change the render queue of the resulting material to be different than the shader's default render queue. Can be useful if you want to prevent batching-breaking sorting on a tranparent render queue when you're sure what order you want to render.")]
    public int RenderQueueOffset;
}

public class TexturePacker : MonoBehaviour
{
    /// <summary>
    /// Largest atlas side in pixels, and also the size above which ShouldSkipMaterial rejects a
    /// texture.
    /// </summary>
    public int MaxAtlasSize = 4096;

    /// <summary>
    /// When true, each shader's materials go into one PackTextures call regardless of the size
    /// budget.
    /// </summary>
    public bool ForceSingleAtlas = false;

    /// <summary>
    /// Passed negated as skipNoTexture to ShouldSkipMaterial, and turns on the solid-colour texture
    /// branch in Init.
    /// </summary>
    public bool GenerateColorTextures = true;

    [Tooltip("This list typically includes textures of materials that would normally be packed, but require specific import settings, like light glows which are stored uncompressed.")]
    public List<IgnoredTexture> IgnoredTextures;

    [Tooltip("This list typically includes shaders that are not supported correctly by texture packing.")]
    public List<IgnoredShader> IgnoredShaders;

    public List<ShaderSetting> ShaderSettings;

    public string Notes;

    private bool inited = false;

    /// <summary>
    /// Accepted materials bucketed by shader, because each packed material copies its shader and
    /// properties from the first material of its group.
    /// </summary>
    private Dictionary<Shader, List<Material>> shaderToMaterial = new Dictionary<Shader, List<Material>>();

    private List<Material> newPackedMaterials = new List<Material>();

    /// <summary>
    /// 32x32 colour textures made during Init; destroyed at the end of Init unless PackMaterials
    /// moves them to newPackedTextures.
    /// </summary>
    private List<Texture2D> tempGenColourTextures = new List<Texture2D>();
    private List<Texture2D> newPackedTextures = new List<Texture2D>();

    protected static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TexturePacker));

    [ContextMenu("Init")]
    public void Init()
    {
        if (inited)
        {
            logger.ErrorFormat("Attempting to Init TexturePacker a second time. Aborting to prevent exess textures floating around in memory.");
            return;
        }

        inited = true;

        List<MeshFilter> mfs = new List<MeshFilter>();
        // Passing true includes inactive children.
        mfs.AddRange(GetComponentsInChildren<MeshFilter>(true));
        // Drops filters opted out with ExcludeFromRuntime and those with no renderer or no shared
        // mesh, since those can be neither packed nor remapped.
        mfs.RemoveAll(mf =>
        {

            ExcludeFromTexturePack eftp = mf.GetComponent<ExcludeFromTexturePack>();

            if (eftp != null && eftp.ExcludeFromRuntime)
                return true;


            if (mf.renderer == null)
                return true;

            if (mf.sharedMesh == null)
                return true;
                       

            return false;
        });


        for (int i = 0; i < mfs.Count; i++)
        {
            Renderer r = mfs[i].renderer;

            // Per-mesh flags. noRenderers stays true unless at least one material is accepted; the
            // other two decide the UV changes after the material loop.
            bool noRenderers = true;
            bool generatedColourTexture = false;
            bool checkUV2 = false;


            if (r != null && r.sharedMaterial != null)
            {
                Material[] matsWithDupes = r.sharedMaterials;

                if (matsWithDupes != null)
                {
                    foreach (Material mat in matsWithDupes)
                    {
                        // Skipped materials keep their original material and UVs.
                        if (PrefabPackerCommon.ShouldSkipMaterial(mat, mfs[i].gameObject, !GenerateColorTextures, MaxAtlasSize, IgnoredTextures, IgnoredShaders, ShaderSettings))
                            continue;

                        if (GenerateColorTextures)
                        {
                            if (mat.mainTexture == null)
                            {
                                if (mat.HasProperty("_Color"))
                                {
                                    // Fills the texture with the material colour and moves that
                                    // colour into the texture by setting the tint to white, so the
                                    // atlased result looks the same. This edits the shared
                                    // material itself.
                                    Texture2D colourTex = new Texture2D(32, 32);

                                    for (int x = 0; x < colourTex.height; x++)
                                    {
                                        for (int y = 0; y < colourTex.width; y++)
                                        {
                                            colourTex.SetPixel(y, x, mat.color);
                                        }
                                    }

                                    colourTex.Apply();

                                    tempGenColourTextures.Add(colourTex);
                                    mat.SetTexture("_MainTex", colourTex);
                                    mat.color = Color.white;

                                    generatedColourTexture = true;
                                }
                            }
                            // Another mesh with this material has already made its colour texture.
                            else if (tempGenColourTextures.Contains(mat.mainTexture as Texture2D))
                                generatedColourTexture = true;
                        }

                        // Does not stop at the first match; any matching setting with UsesUV2
                        // turns on the UV2 copy.
                        foreach (ShaderSetting ss in ShaderSettings)
                        {
                            if (mat.shader == ss.Shader)
                            {
                                if (ss.UsesUV2)
                                    checkUV2 = true;
                            }
                        }

                        noRenderers = false;

                        // A material used by several meshes is added once per use, so groups can
                        // hold repeats; BundleAndPackMaterials keeps repeats together through
                        // their shared main texture.
                        if (shaderToMaterial.ContainsKey(mat.shader))
                            shaderToMaterial[mat.shader].Add(mat);
                        else
                        {
                            shaderToMaterial[mat.shader] = new List<Material>();
                            shaderToMaterial[mat.shader].Add(mat);
                        }
                    }
                }
            }

            if (!noRenderers)
            {
                if (generatedColourTexture)
                {
                    Debug.LogWarning(String.Format("Assigning new UVs for solid coloured material on {0}. If multiple materials, some solid colour and others textured, exist on this single mesh, the UVs for the texture(s) will be destroyed.", mfs[i].gameObject.name));
                    // Every UV goes to (0.5, 0.5), the centre of the solid patch. After the atlas
                    // remap it lands at the centre of that patch's rectangle, so the whole mesh
                    // shows the one colour. Reading mesh rather than sharedMesh gives this filter
                    // its own mesh copy.
                    Vector2[] uv1 = mfs[i].mesh.uv;

                    for (int j = 0; j < uv1.Length; j++)
                    {
                        uv1[j] = new Vector2(.5f, .5f);
                    }

                    mfs[i].mesh.uv = uv1;
                }

                // Runs before the atlas remap below, so the copied UV2 keeps the original,
                // unscaled coordinates.
                if (checkUV2)
                {
                    if (mfs[i].mesh.uv2 == null || mfs[i].mesh.uv2.Length == 0)
                    {
                        Vector2[] uv1 = mfs[i].mesh.uv;
                        Vector2[] uv2 = new Vector2[mfs[i].mesh.uv.Length];
                        Array.Copy(uv1, uv2, uv1.Length);
                        mfs[i].mesh.uv2 = uv2;
                    }
                }
            }
            else
            {
                // Nulled rather than removed so the loop's indices stay valid; the nulls are
                // cleared out after the loop.
                mfs[i] = null;
            }
        }

        mfs.RemoveAll(mf => mf == null);

        Dictionary<Material, PrefabPackerCommon.MatUVPair> replacements = new Dictionary<Material, PrefabPackerCommon.MatUVPair>();


        foreach (Shader s in shaderToMaterial.Keys)
        {
            // All groups write into the one replacements map, keyed by original material.
            PrefabPackerCommon.BundleAndPackMaterials(shaderToMaterial[s], replacements, MaxAtlasSize, ForceSingleAtlas, ShaderSettings, new PrefabPackerCommon.PackMethod(PackMaterials));
        }


        foreach (MeshFilter mf in mfs)
        {
            Material[] mats = mf.gameObject.renderer.sharedMaterials;
            Vector2[] uvs = mf.mesh.uv;

            // Submesh i is matched with material i; submeshes past the renderer's materials are not
            // drawn, so they are left as they are.
            for (int i = 0; i < mf.mesh.subMeshCount && i < mats.Length; i++)
            {
                Material origMat = mats[i];
              
                if (replacements.ContainsKey(origMat))
                {
                    PrefabPackerCommon.MatUVPair pair = replacements[origMat];
                    mats[i] = pair.Mat;
                    Rect offset = pair.UVs;
                    // Each vertex index is remapped once even if many triangles share it; without
                    // the dedupe, a shared vertex would be scaled and offset again for every
                    // triangle using it. Example: a rect with x 0.5, y 0, width 0.5 and height
                    // 0.25 maps uv (1, 1) to (1, 0.25) and (0, 0) to (0.5, 0).
                    int[] indices = (int[])PrefabPackerCommon.DeleteDuplicates(mf.mesh.GetTriangles(i));


                    foreach (int j in indices)
                    {
                        uvs[j] = new Vector2(uvs[j].x * offset.width + offset.x, uvs[j].y * offset.height + offset.y);
                    }

                }
            }

            // Materials and UVs are written back once all submeshes are done, since the
            // sharedMaterials and uv getters return copies.
            mf.gameObject.renderer.sharedMaterials = mats;
            mf.mesh.uv = uvs;

            InstanceDestroyer.AddObjectToDestroy(mf.gameObject, mf.mesh);
        }

        // The colour textures can be destroyed once the atlases that copied them exist; in the
        // all-same case the atlas is the source texture itself, which PackMaterials has taken off
        // this list.
        foreach (Texture2D tex in tempGenColourTextures)
        {
            Destroy(tex);
        }

        tempGenColourTextures.Clear();
    }

    /// <summary>
    /// Builds one material for a group of materials with the same shader. Slot 0 holds the main
    /// texture and later slots follow the shader setting's AdditionalTextures. Each slot is atlased
    /// separately across all materials, and the main texture's rectangles become the UVs for every
    /// material.
    /// </summary>
    protected void PackMaterials(List<Material> materials, Dictionary<Material, PrefabPackerCommon.MatUVPair> result, List<ShaderSetting> shaderSettings)
    {
        if (materials.Count > 0)
        {
            // With no matching setting, only the main texture is packed.
            string[] additionalTextures = new string[0];

            foreach (ShaderSetting ss in shaderSettings)
            {
                if (ss.Shader == materials[0].shader)
                {
                    additionalTextures = ss.AdditionalTextures;
                    break;
                }
            }
            Texture2D[][] texture2Ds = new Texture2D[materials.Count][];

            for (int i = 0; i < texture2Ds.Length; i++)
            {
                Texture2D[] texes = new Texture2D[additionalTextures.Length + 1];
                texes[0] = materials[i].mainTexture as Texture2D;

                for (int j = 0; j < additionalTextures.Length; j++)
                {
                    texes[j + 1] = materials[i].GetTexture(additionalTextures[j]) as Texture2D;
                }

                bool nullOnTheArray = false;

                foreach (Texture2D tex2d in texes)
                {
                    if (tex2d == null)
                        nullOnTheArray = true;
                }

                if (nullOnTheArray)
                    Debug.LogError("One or more textures of material " + materials[i].name + " is null! Skipping this material...", materials[i]);

                texture2Ds[i] = texes;
            }

            Texture2D[] newTextures = new Texture2D[texture2Ds[0].Length];
            Rect[] sharedUVs = null;

            //an optimazation for when all the materials use the exact same textures. still fills out lode of extra crap, but it's faster then all the atlasing and meshing stuff.
            bool allSameTexturesSoDontBother = true;
            Texture2D[] firstTexes = texture2Ds[0];
            foreach (Texture2D[] texes in texture2Ds)
            {
                if (!texes.SequenceEqual(firstTexes))
                {
                    allSameTexturesSoDontBother = false;
                    break;
                }
            }

            for (int i = 0; i < texture2Ds[0].Length; i++)
            {
                Texture2D newTex;
                Rect[] uvs;

                if (allSameTexturesSoDontBother)
                {
                    // Each material gets the full rectangle (0, 0, 1, 1), which leaves UVs
                    // unchanged after remapping, and the source texture serves as the atlas. The
                    // wrap, filter and Apply calls below then act on that source texture.
                    uvs = new Rect[texture2Ds.Length];

                    for (int u = 0; u < uvs.Length; u++)
                    {
                        uvs[u].position = Vector2.zero;
                        uvs[u].size = Vector2.one;
                    }

                    newTex = texture2Ds[0][i];
                    // A generated colour texture used as it is belongs to the packed material now.
                    if (tempGenColourTextures.Remove(newTex))
                        newPackedTextures.Add(newTex);
                }
                else
                {
                    int padding = 0;

                    newTex = new Texture2D(2, 2);
                    Texture2D[] sametypeTextures = new Texture2D[texture2Ds.Length];
                    for (int j = 0; j < sametypeTextures.Length; j++)
                    {
                        sametypeTextures[j] = texture2Ds[j][i];
                    }

                    // Packs slot i of every material, in material order, into a new atlas no
                    // larger than MaxAtlasSize with no padding. The returned rectangles follow the
                    // same order, so rect j belongs to materials[j].
                    uvs = newTex.PackTextures(sametypeTextures, padding, MaxAtlasSize);
                    newPackedTextures.Add(newTex);
                }

                // The main texture's rectangles become sharedUVs; later slots are only compared
                // against them, and a mismatch is logged.
                if (sharedUVs == null)
                {
                    sharedUVs = uvs;
                }
                else
                {
                    for (int j = 0; j < sharedUVs.Length; j++)
                    {
                        if (sharedUVs[j] != uvs[j])
                        {
                            Debug.LogError("UVs for texture " + i + " don't match UVs of main texture! Only the main texture on this shader will have correct UVs!");
                        }
                    }
                }

                newTex.wrapMode = TextureWrapMode.Clamp;

                // Filter mode comes from the first setting for this shader; without one the
                // texture keeps its own.
                foreach (ShaderSetting ss in ShaderSettings)
                {
                    if (materials[0].shader == ss.Shader)
                    {
                        newTex.filterMode = ss.FilterMode;
                        break;
                    }
                }

           
                newTex.Apply();
                newTextures[i] = newTex;

            }


            Material mat = new Material(materials[0].shader);
            mat.CopyPropertiesFromMaterial(materials[0]);
            mat.mainTexture = newTextures[0];

            for (int i = 0; i < additionalTextures.Length; i++)
            {
                mat.SetTexture(additionalTextures[i], newTextures[i + 1]);
            }

            foreach (ShaderSetting ss in ShaderSettings)
            {
                if (materials[0].shader == ss.Shader)
                {
                    if (ss.RenderQueueOffset != 0)
                    {
                        // The offset is added to the shader's default queue, not to the source
                        // material's queue.
                        mat.renderQueue = mat.shader.renderQueue + ss.RenderQueueOffset;
                    }
                    break;
                }
            }

            mat.color = Color.white;//incase this material was made with a colour and this was for runtime packing.for generating ragnemtn colour textures.
            mat.name = String.Format("Runtime texture-packed material for {0}", materials[0].shader.name);

            newPackedMaterials.Add(mat);


            for (int i = 0; i < materials.Count; i++)
            {
                PrefabPackerCommon.MatUVPair pair;
                pair.Mat = mat;
                pair.UVs = sharedUVs[i];
                // Every original material maps to the same new material with its own rectangle; an
                // earlier entry for the same material is overwritten.
                result[materials[i]] = pair;
            }
        }
    }


    /// <summary>
    /// Destroys the materials and atlas textures this component created and tracked.
    /// </summary>
    protected void OnDestroy()
    {
        if (newPackedMaterials.Count > 0)
        {
            logger.Info("Destroying TexturePacker. Also destorying all TexturePacker generated materials " +
                                "so they don't just float around in memory until the next time Resources.UnloadUnusedAssets() is called.");
            foreach (Material mat in newPackedMaterials)
            {
                Destroy(mat);
            }
        }

        if (newPackedTextures.Count > 0)
        {
            logger.Info("Destroying TexturePacker. Also destorying all TexturePacker generated textures " +
                                "so they don't just float around in memory until the next time Resources.UnloadUnusedAssets() is called.");
            foreach (Texture2D tex in newPackedTextures)
            {
                Destroy(tex);
            }

            newPackedTextures.Clear();
        }
    }

    [ContextMenu("Log newPackedMaterials")]
    public void LogNewPackedMaterials()
    {
        Debug.Log("New packed materials for " + gameObject.name + ":", gameObject);

        foreach (Material mat in newPackedMaterials)
        {
            Debug.Log(mat.name, mat);
        }
    }
}
