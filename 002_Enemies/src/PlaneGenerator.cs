using UnityEngine;

/// <summary>
/// Builds the quad meshes that the UI and comics draw on: a plain plane, or a nine-sliced one whose
/// border strips keep their size when the plane is stretched.
/// </summary>
public static class PlaneGenerator
{
	/// <summary>
	/// A width by height quad centred on offset; vertices run top-left, top-right, bottom-right,
	/// bottom-left.
	/// </summary>
	public static Mesh GenerateBasicPlane(float width, float height)
	{
		return GenerateBasicPlane(width, height, Vector3.zero);
	}

	public static Mesh GenerateBasicPlane(float width, float height, Vector3 offset)
	{
		float w = width * 0.5f;
		float h = height * 0.5f;
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] {
			new Vector3(-w, h, 0f) + offset, new Vector3(w, h, 0f) + offset,
			new Vector3(w, -h, 0f) + offset, new Vector3(-w, -h, 0f) + offset };
		mesh.uv = new Vector2[] { new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f), new Vector2(0f, 0f) };
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}

	public static Mesh GenerateSlicedMesh(Vector4 inside, float width, float height, Vector4 border)
	{
		return GenerateSlicedMesh(inside, width, height, Vector3.zero, border);
	}

	/// <summary>
	/// A 4x4 grid of vertices. inside is the share of the width and height that the left, top,
	/// right and bottom strips take; border is how much of the texture (in uv) each strip shows,
	/// from its edge.
	/// </summary>
	public static Mesh GenerateSlicedMesh(Vector4 inside, float width, float height, Vector3 offset, Vector4 border)
	{
		float w = width * 0.5f;
		float h = height * 0.5f;
		float[] xs = { -w, -w + inside.x * width, w - inside.z * width, w };
		float[] ys = { h, h - inside.y * height, -h + inside.w * height, -h };
		float[] us = { 0f, border.x, 1f - border.z, 1f };
		float[] vs = { 1f, 1f - border.y, border.w, 0f };

		Vector3[] vertices = new Vector3[16];
		Vector2[] uv = new Vector2[16];
		for (int row = 0; row < 4; row++)
		{
			for (int col = 0; col < 4; col++)
			{
				vertices[row * 4 + col] = new Vector3(xs[col], ys[row], 0f) + offset;
				uv[row * 4 + col] = new Vector2(us[col], vs[row]);
			}
		}

		int[] triangles = new int[54];
		int t = 0;
		for (int row = 0; row < 3; row++)
		{
			for (int col = 0; col < 3; col++)
			{
				int i = row * 4 + col;
				triangles[t++] = i; triangles[t++] = i + 1; triangles[t++] = i + 5;
				triangles[t++] = i; triangles[t++] = i + 5; triangles[t++] = i + 4;
			}
		}

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}
}
