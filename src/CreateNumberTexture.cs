/*
 * Builds a new ARGB32 texture showing a one- or two-digit number by copying each digit's pixel
 * block out of a sheet texture loaded from Resources. It also sets a material's main-texture
 * offset and scale in units of one sheet cell. Only source pixels with alpha above zero are
 * copied, so all other pixels keep the default Color.
 */
using UnityEngine;

public class CreateNumberTexture
{
	public static Texture2D Create(string _num, float[,] _numUVs, int _NewTex_H, int _NewTex_W, string _NumPath, int _Offset1 = 3, int _Offset2 = 11)
	{
		// Empty input, or input longer than two characters, gives null. Each character is parsed
		// as a digit, and that digit picks a row of _numUVs.
		if (string.IsNullOrEmpty (_num)) {
			return null;
		}
		if (_num.Length > 2) {
			return null;
		}
		
		Texture2D texNewTexture = new Texture2D (_NewTex_W, _NewTex_H, TextureFormat.ARGB32, false);
		Color[] newColors = new Color[_NewTex_W * _NewTex_H];
		Texture2D texSource = Resources.Load (_NumPath) as Texture2D;

		if(texSource == null)
		{
			Debug.Log("NumTex is null");
		}

		Color[] sourceColors = texSource.GetPixels ();
		char[] cs = _num.ToCharArray ();
		int len = _num.Length;
		int nNum = 0;
		int nNum2 = 0;
		nNum = int.Parse(cs[0].ToString());
		if(len == 2)
		{
			nNum2 = int.Parse(cs[1].ToString());
		}

		int nPixIndex = 0;
		int nPixIndex2 = 0;

		for (int h = 0; h < _NewTex_H; h++) {
			for (int w = 0; w < _NewTex_W; w++) {
				if(len == 1)
				{
					// A _numUVs row holds x in column 0 and y in column 1. The index is row-major
					// into the sheet, shifted left by _Offset1. Example: sheet width 100, digit at
					// (20,40), h=2, w=5 gives 42*100+22 = 4222.
					nPixIndex = (h + (int)_numUVs[nNum, 1]) * texSource.width + (w + (int)_numUVs[nNum, 0] - _Offset1);
					// Indices past the end skip the pixel, while negative indices are clamped to
					// pixel 0.
					if(nPixIndex < sourceColors.Length)
					{
						if(nPixIndex < 0 )
						{
							nPixIndex = 0;
						}
						if(sourceColors[nPixIndex].a > 0)
						{
							newColors[h * _NewTex_W + w] = sourceColors[nPixIndex];
						}
					}
				}
				else
				{
					// The first digit is shifted right by _Offset1, and the second digit is
					// shifted left by _Offset2.
					nPixIndex2 = (h + (int)_numUVs[nNum, 1]) * texSource.width + (w + (int)(_numUVs[nNum, 0] + _Offset1) );
					nPixIndex = (h + (int)_numUVs[nNum2, 1]) * texSource.width + (w + (int)(_numUVs[nNum2, 0] - _Offset2));
					if(nPixIndex < sourceColors.Length && nPixIndex2 < sourceColors.Length)
					{
						if(nPixIndex < 0 )
						{
							nPixIndex = 0;
						}
						if(nPixIndex2 < 0 )
						{
							nPixIndex2 = 0;
						}
						// The left half of the output takes the first digit, and the right half
						// takes the second.
						if( w < (_NewTex_W/2))
						{
							if(sourceColors[nPixIndex2].a > 0)
							{
								newColors[h * _NewTex_W + w] = sourceColors[nPixIndex2];
							}
						}
						else
						{
							if(sourceColors[nPixIndex].a > 0)
							{
								newColors[h * _NewTex_W + w] = sourceColors[nPixIndex];
							}
						}
					}
				}
			}
		}
		texNewTexture.SetPixels (newColors);
		texNewTexture.Apply ();
		texNewTexture.wrapMode = TextureWrapMode.Clamp;
		Resources.UnloadUnusedAssets();
		return texNewTexture;
	}
	/// <summary>
	/// テクスチャオフセット設定関数.
	/// </summary>
	/// <param name="_ResW">指定するオフセット先ま幅.</param>
	/// <param name="_ResH">指定するオフセット先の高さ.</param>
	/// <param name="_OneW">テクスチャ１つあたりの幅.</param>
	/// <param name="_OneH">テクスチャ１つあたりの高さ.</param>
	/// <param name="_texOffset_X">元画像のx座標.</param>
	/// <param name="_texOffset_Y">元画像のy座標.</param>
	public static void SetTexInfo (Material _mat, float _ResW, float _ResH, float _OneW, float _OneH, float _texOffset_X, float _texOffset_Y)
	{
		// Both values are in cell units. With a cell width of 32, an x of 64 gives offset 2, and a
		// width of 64 gives scale 2, so the texture tiles twice.
		Vector2 texOffset = new Vector2 (_texOffset_X / _OneW, _texOffset_Y / _OneH);

		Vector2 texSetV = new Vector2 (_ResW / _OneW, _ResH / _OneH);

		_mat.SetTextureOffset ("_MainTex", texOffset);

		_mat.SetTextureScale ("_MainTex", texSetV);
	}
				
}
