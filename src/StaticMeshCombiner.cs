/*
 * Merges static child meshes that share this object's material, and its lightmap when one is set,
 * into this object's own mesh, then destroys the merged children. CombineStaticMeshes passes each
 * child through AddMeshFilterToCombineIfNeeded. That method copies the mesh, bakes in its lightmap
 * tiling, moves it into this object's local space, fixes mirrored winding and records the child
 * for DestroyMeshComponents.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class StaticMeshCombiner : MonoBehaviour
{
	/// <summary>
	/// Sentinel for LightmapIndex meaning no lightmap; the lightmap match and the coordinate
	/// conversion are then skipped.
	/// </summary>
	public static readonly int NoLightmap = -1;

    [HideInInspector]
    [SerializeField]
    private int lightmapIndex = NoLightmap;

    /// <summary>
    /// Filled while combining and emptied by DestroyMeshComponents, so combining must run before
    /// destroying.
    /// </summary>
    private List<MeshFilter> combinedMeshFilters = new List<MeshFilter>();

    public int LightmapIndex
    {
        get { return lightmapIndex; }
        set { lightmapIndex = value; }
    }

    #region Private interface

    private Material Material { get; set; }

    #endregion

    #region Public interface

    public void CombineAndRemoveStaticChildMeshes()
    {
        // The material must be read first, because the child filter compares each child's shared
        // material against it.
        Material = renderer.sharedMaterial;
        CombineStaticMeshes();
        DestroyMeshComponents();
    }

    #endregion

    #region Combining logic

    private void CombineStaticMeshes()
    {
        MeshFilter meshFilter = GetComponent<MeshFilter>();

        if ( null == meshFilter )
        {
            return;
        }

        if ( LightmapIndex != NoLightmap )
        {
            // Identity tiling here means the merged mesh's second UV set is read as is against the
            // chosen lightmap.
            renderer.lightmapIndex = LightmapIndex;
            renderer.lightmapTilingOffset = new Vector4( 1.0f, 1.0f, 0.0f, 0.0f );
        }

        // GetComponentsInChildren includes this object's own MeshFilter, which the filter below
        // skips, so the combiner never merges or destroys itself.
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        List<CombineInstance> combineInstances = new List<CombineInstance>();

        foreach ( MeshFilter filter in meshFilters )
        {
            AddMeshFilterToCombineIfNeeded( filter, combineInstances );
        }

        if ( combineInstances.Count == 0 )
        {
            return;
        }

        meshFilter.mesh = CombinedMesh( combineInstances.ToArray() );
        transform.position = transform.position;

        foreach ( CombineInstance instance in combineInstances )
        {
            // Only the temporary copies made by Instantiate are destroyed; the children's shared
            // meshes are left alone.
            Destroy( instance.mesh );
        }
    }

    private void AddMeshFilterToCombineIfNeeded( MeshFilter meshFilter, List<CombineInstance> combineInstances )
    {
        if ( meshFilter.gameObject == gameObject ||
            !meshFilter.gameObject.isStatic ||
            meshFilter.renderer.sharedMaterial != Material ||
            ( meshFilter.renderer.lightmapIndex != LightmapIndex && LightmapIndex != NoLightmap ) )
        {
            return;
        }

        CombineInstance instance = new CombineInstance();
        // Copying the shared mesh lets its coordinates and triangles change without altering the
        // asset other objects use.
        instance.mesh = Instantiate( meshFilter.sharedMesh ) as Mesh;
        // The combined mesh uses identity tiling, so the child's own atlas tiling and offset are
        // baked into its lightmap coordinates.
        if ( LightmapIndex != NoLightmap )
        {
            ConvertLightmapCoordinates( instance.mesh, meshFilter.renderer.lightmapTilingOffset );
        }
        // Maps child vertices into this object's local space; with no rotation or scale, a child
        // vertex at world x=2 under a combiner at x=1 lands at local x=1.
        instance.transform = transform.worldToLocalMatrix * meshFilter.transform.localToWorldMatrix;

        FlipTriangleOrientationsIfNeeded( instance.mesh, meshFilter.transform.localScale );

        combineInstances.Add( instance );
        combinedMeshFilters.Add( meshFilter );
    }

    private void ConvertLightmapCoordinates( Mesh mesh, Vector4 lightmapTilingOffset )
    {
        Vector2[] lightmapCoordinatesInAtlas = mesh.uv2;
        Vector2 tiling = new Vector2( lightmapTilingOffset.x, lightmapTilingOffset.y );
        Vector2 offset = new Vector2( lightmapTilingOffset.z, lightmapTilingOffset.w );

        for ( int i = 0; i < lightmapCoordinatesInAtlas.Length; ++i )
        {
            // Example: tiling (0.5, 0.5) and offset (0.5, 0) move (1, 1) to (1, 0.5).
            lightmapCoordinatesInAtlas[i] = offset + Vector2.Scale( tiling, lightmapCoordinatesInAtlas[i] );
        }

        mesh.uv2 = lightmapCoordinatesInAtlas;
    }

    private void FlipTriangleOrientationsIfNeeded( Mesh mesh, Vector3 meshScale )
    {
        // An odd number of negative scale axes mirrors the mesh and reverses its triangle winding,
        // so a non-negative product needs no change.
        if ( meshScale.x * meshScale.y * meshScale.z >= 0.0f )
        {
            return;
        }

        for ( int submeshIndex = 0; submeshIndex < mesh.subMeshCount; ++submeshIndex )
        {
            int[] flippedTriangles = FlippedTriangles( mesh.GetTriangles( submeshIndex ) );

            mesh.SetTriangles( flippedTriangles, submeshIndex );
        }
    }

    private int[] FlippedTriangles( int[] triangles )
    {
        if ( triangles == null )
        {
            return null;
        }

        int trianglesCount = triangles.Length;

        int[] flippedTriangles = new int[trianglesCount];

        for ( int i = 0; i < trianglesCount; ++i )
        {
            // Reversing the whole index list reverses each triangle's winding: [0,1,2,3,4,5]
            // becomes [5,4,3,2,1,0], that is, triangles (5,4,3) and (2,1,0).
            flippedTriangles[trianglesCount - i - 1] = triangles[i];
        }

        return flippedTriangles;
    }

    private void DestroyMeshComponents()
    {
        foreach ( MeshFilter filter in combinedMeshFilters )
        {
            Destroy( filter.gameObject );
        }

        combinedMeshFilters.Clear();
    }

    private Mesh CombinedMesh( CombineInstance[] combineInstancesArray )
    {
        Mesh newMesh = new Mesh();

        newMesh.name = name;
        newMesh.CombineMeshes( combineInstancesArray );
        newMesh.Optimize();

        return newMesh;
    }

    #endregion
}
