/*
 * Serializable records that tie a loaded Unity asset to the component using it and to the asset
 * name it came from. GameObjectAssetReference groups these records for one object: one mesh
 * reference, one skinned mesh reference, and lists of audio, collider and material references.
 * Each Clear method drops both the stored asset and the component's shared slot, so the component
 * stops pointing at the asset too. TerrainReference and its helpers hold terrain textures and
 * detail prototypes in the same way.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameObjectAssetReference {
	public bool is_loaded = false;
	public Rect	rect;
	public GameObject	gameObject;
	public bool is_static = false;
	public MeshReference	mesh_ref;
	public SkinnedMeshReference	shinnedMesh_ref;
	public List<AudioReference>	audio_refs;
	public List<MeshColliderReference>	meshCollider_refs;
	public List<MaterialReference>	sharedMaterial_refs;
}

[System.Serializable]
public class MeshReference {
	public MeshFilter	filter;
	public string		asset_name;
	public Mesh			mesh;
	/// <summary>
	/// Unity's bool test on filter is false for a null or destroyed component, so clearing a
	/// reference whose object is gone only drops the mesh field.
	/// </summary>
	public void Clear() {
		mesh = null;
		if (filter) {
			filter.sharedMesh = null;
		}
	}
}

[System.Serializable]
public class MeshColliderReference {
	public MeshCollider	collider;
	public string		asset_name;
	public Mesh			mesh;
	public void Clear() {
		mesh = null;
		if (collider) {
			collider.sharedMesh = null;
		}
	}
}

[System.Serializable]
public class SkinnedMeshReference {
	public SkinnedMeshRenderer	renderer;
	public string				asset_name;
	public Mesh					mesh;
	public void Clear() {
		mesh = null;
		if (renderer) {
			renderer.sharedMesh = null;
		}
	}
}

[System.Serializable]
public class MaterialReference {
	public Renderer			renderer;
	public string			asset_name;
	public Material			material;
	public List<Texture>	textures;
	public List<string> 	textures_asset;
	public List<string> 	textures_propertie;
	public string			shader;
	
	/// <summary>
	/// Keeps three parallel lists aligned by index: entry i of textures_propertie, textures and
	/// textures_asset describe the same slot. Each list is created on first use, so a list left
	/// null after deserialization is accepted.
	/// </summary>
	public void AddTexture(string propertie, Texture texture, string asset)
	{
		if(textures_propertie == null)
		{
			textures_propertie = new List<string>();
		}
		if(textures == null)
		{
			textures = new List<Texture>();
		}
		if(textures_asset == null)
		{
			textures_asset = new List<string>();
		}
		
		textures_propertie.Add(propertie);
		textures.Add(texture);
		textures_asset.Add(asset);
	}
	/// <summary>
	/// 清空资源引用
	/// </summary>
	public void ClearAssetReference(){
		
		// Only the loaded objects are dropped. textures_asset and textures_propertie keep their
		// entries while textures becomes empty, so the lists no longer line up by index until they
		// are rebuilt.
		if (this.textures != null){
			// clear textures
			this.textures.Clear();
		}
		
		// clear material
		this.material = null;
	}
}

[System.Serializable]
public class TerrainReference {
	public Terrain				terrain;
	public Texture2D			alpha_map;
	public List<TerrainTexture>	textures = new List<TerrainTexture>();
	public List<TerrainDetails>	details = new List<TerrainDetails>();
}

[System.Serializable]
public class TerrainTexture {
	public Texture	normalMap;
	public string	normalMap_asset;
	public Texture	texture;
	public string	texture_asset;
	public Vector2	tileOffset;
	public Vector2	tileSize;
}

[System.Serializable]
public class TerrainDetails {
	public float			bendFactor;
	public Color			dryColor;
	public Color			healthyColor;
	public float			maxHeight;
	public float			maxWidth;
	public float			minHeight;
	public float			minWidth;
	public float			noiseSpread;
	public GameObject		prototype;
	public string			prototype_asset;
	public Texture2D		prototypeTexture;
	public string			prototypeTexture_asset;
	public DetailRenderMode	renderMode;
	public bool				usePrototypeMesh;
	/// <summary>
	/// Copies every field of the Unity prototype. The two asset-name strings have no counterpart in
	/// DetailPrototype and stay null after construction.
	/// </summary>
	public TerrainDetails(DetailPrototype source){
		this.bendFactor = source.bendFactor;
		this.dryColor = source.dryColor;
		this.healthyColor = source.healthyColor;
		this.maxHeight = source.maxHeight;
		this.maxWidth = source.maxWidth;
		this.minHeight = source.minHeight;
		this.minWidth = source.minWidth;
		this.noiseSpread = source.noiseSpread;
		this.prototype = source.prototype;
		this.prototypeTexture = source.prototypeTexture;
		this.renderMode = source.renderMode;
		this.usePrototypeMesh = source.usePrototypeMesh;
	}
	/// <summary>
	/// Reverse of the constructor. The asset names are not carried over, so only the loaded objects
	/// and the numeric and colour settings reach the new prototype.
	/// </summary>
	public static DetailPrototype ToDetailPrototype(TerrainDetails source){
		return new DetailPrototype() {
			bendFactor = source.bendFactor,
			dryColor = source.dryColor,
			healthyColor = source.healthyColor,
			maxHeight = source.maxHeight,
			maxWidth = source.maxWidth,
			minHeight = source.minHeight,
			minWidth = source.minWidth,
			noiseSpread = source.noiseSpread,
			prototype = source.prototype,
			prototypeTexture = source.prototypeTexture,
			renderMode = source.renderMode,
			usePrototypeMesh = source.usePrototypeMesh };
	}
}

[System.Serializable]
public class AudioReference {
	public AudioSource	source;
	public string		asset_name;
	public AudioClip	clip;
	public void Clear() {
		clip = null;
		if (source) {
			source.clip = null;
		}
	}
}
