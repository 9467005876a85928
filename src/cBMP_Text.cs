/*
 * Builds a mesh of textured quads that shows a string in a bitmap font, and can take that string
 * from a multi-language XML document. Start loads glyph metrics from Text_Atlas_Doc into Char_Dic
 * and sets up a MeshFilter and MeshRenderer. After that, a property setter that changes layout or
 * color only raises m_bNeed_Create_Mesh, and Update rebuilds the mesh once while that flag is set.
 * CreatMesh calls Handle_Char_List to split the text into lines and place each glyph, then writes
 * one quad per glyph, plus a shadow quad per glyph when Have_Shadow is on. NextText,
 * Set_Text_Index, Set_Text_Tag and the language event choose an XML element, and Apply_Ele_Data
 * copies its text and scale in.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using System.Text.RegularExpressions;

[ ExecuteInEditMode ]
public class cBMP_Text : MonoBehaviour {

	public enum BMP_Text_Align{
		None,
		Left,
	   
	}

	public enum BMP_Text_Shift{
		Down,
		Mid,
		Up,
	}

	/// <summary>
	/// While the editor is not playing, the instance stored here reloads its font and rebuilds its
	/// mesh on every Update.
	/// </summary>
	public static cBMP_Text EditorTarget;

	public TextAsset Text_Atlas_Doc;
	protected FontFile m_FontFile;
	/// <summary>
	/// Filled by Load_Font_Data; null means the font has not been loaded, and Load_Font_Data only
	/// loads while it is null.
	/// </summary>
	protected Dictionary<int, FontChar> Char_Dic; // key is unicode (32int type)
	
	public Material Text_Material;
	protected MeshFilter m_MeshFilter;
	protected MeshRenderer m_MeshRenderer;
	protected Mesh m_Mesh;
	/// <summary>
	/// Set only by Init_Mesh_Render; CreatMesh does nothing until it is true, so no mesh is built
	/// before Start.
	/// </summary>
	protected bool m_bMesh_Ready;
	
	/// <summary>
	/// Dirty flag read by Update; the setters raise it and CreatMesh clears it after a rebuild.
	/// </summary>
	protected bool m_bNeed_Create_Mesh;
	
	//-----------------------------------------------------
	//-----------------------------------------------------

	private SystemLanguage m_Language;

	public TextAsset ML_Doc;
	/// <summary>
	/// Maps each language to its parsed entries; it stays null when ML_Doc is unset, and every
	/// multi-language method then returns early.
	/// </summary>
	private Dictionary<SystemLanguage, BMP_Text_ML_Data> ML_Dic;		
	
	/// <summary>
	/// Scale captured in Awake and restored by Apply_Ele_Data when an element has no scale
	/// attribute.
	/// </summary>
	private Vector3 m_Original_Scale;
	
	//-----------------------------------------------------

	[ SerializeField ]
	private int m_Current_Text_Index = -1;
	/// <summary>
	/// Backed by m_Current_Text_Index, which starts at -1 to mean no indexed entry is chosen, so
	/// the first NextText moves to index 0.
	/// </summary>
	public int Current_Text_Index{
		get{ return m_Current_Text_Index; }
	}
	[ SerializeField ]
	private string m_strTag;
	/// <summary>
	/// Set by Set_Text_Tag; SetLanguage only uses it while the index is still negative.
	/// </summary>
	public string Current_Text_Tag{
		get{ return m_strTag; }
	}

	[ SerializeField ]
	protected BMP_Text_Anchor m_Text_Anchor;
	public BMP_Text_Anchor Text_Anchor{
		get{ return m_Text_Anchor; }
		set{ m_Text_Anchor = value;  m_bNeed_Create_Mesh = true; }
	}

	[ SerializeField ]
	protected BMP_Text_Align m_Text_Align;
	public BMP_Text_Align Text_Align{
		get{ return m_Text_Align; }
		set{ m_Text_Align = value;  m_bNeed_Create_Mesh = true; }
	}

	protected float m_fFirst_Line_X_Pos;

	[ SerializeField ]
	protected BMP_Text_Shift m_Text_Shift;
	public BMP_Text_Shift Text_Shift{
		get{ return m_Text_Shift; }
		set{ m_Text_Shift = value;  m_bNeed_Create_Mesh = true; }
	}

	[ SerializeField ]
	protected string m_Text;
	/// <summary>
	/// The setter raises the rebuild flag only when the new string differs, so assigning the same
	/// text every frame causes no rebuild.
	/// </summary>
	public string Text{
		get{ return m_Text; }
		set{ 
			if ( value != m_Text ) {
				m_Text = value; 
				m_bNeed_Create_Mesh = true; 
			}
		}
	}

	protected XmlElement m_ML_Ele;
	public XmlElement ML_Ele{
		get{ return m_ML_Ele; }
	}

	protected Vector3[] m_Vertices = new Vector3[ 4 ];
	protected Vector2[] m_UV = new Vector2[ 4 ];
	
	[ SerializeField ]
	protected Color m_TextColor = Color.white;
	public Color TextColor{
		get{ return m_TextColor; }
		set{ m_TextColor = value; m_bNeed_Create_Mesh = true; }
	}

	/// <summary>
	/// Plain fields, unlike the color properties, so changing them does not raise the rebuild flag
	/// by itself; the change shows on the next rebuild.
	/// </summary>
	public bool Have_Shadow;
	public Vector3 ShadowOffset;
	[ SerializeField ]
	private Color m_ShadowColor = Color.black;
	public Color ShadowColor{
		get{ return m_ShadowColor; }
		set{ m_ShadowColor = value; m_bNeed_Create_Mesh = true; }
	}

	//-----------------------------------------------------
	//-----------------------------------------------------

	[ SerializeField ]
	protected int m_Space_length;
	/// <summary>
	/// When above zero, every space takes exactly this width and its font XOffset and Width are
	/// ignored; zero or less uses the font's own space metrics.
	/// </summary>
	public int Space_Length{
		get{ return m_Space_length; }
		set{ m_Space_length = value; m_bNeed_Create_Mesh = true; }
	}

	[ SerializeField ]
	protected float m_Max_Length;
	/// <summary>
	/// Zero or less splits the text only on newline markers; above zero wraps it by accumulated
	/// glyph width instead.
	/// </summary>
	public float Max_Length{
		get{ return m_Max_Length; }
		set{ m_Max_Length = value; m_bNeed_Create_Mesh = true; }
	}
	
	//-----------------------------------------------------
	//-----------------------------------------------------
	//-----------------------------------------------------

	protected List< cChar_Line_Data > m_Text_Char_List = new List< cChar_Line_Data >();

	//-----------------------------------------------------------
	#region MonoBehaviour routines
	//-----------------------------------------------------------

	// Use this for initialization
	void Awake () {

		// Captured before any element can change the scale.
		m_Original_Scale = transform.localScale;
	
		//------

		if( cBasicGameSetting.Instance != null ){
			// The handler is removed again in OnDestroy; both steps are skipped when no
			// cBasicGameSetting instance exists at that moment.
			cBasicGameSetting.Instance.Set_Language_Event += new LanguageHandler( SetLanguage );
		}

		//------

		if( ML_Doc != null ){
			// Parsed once here; later changes to ML_Doc are not read again.
			ML_Dic = BMP_Text_ML_Data.Load_ML_Doc( ML_Doc );
		}
	}

	protected virtual void OnDestroy()
	{
		if( Application.isPlaying ) { // Remember that the editor can insta-destroy objects OnValidate

			// In play mode m_Mesh comes from MeshFilter.mesh, the per-object instance Unity
			// creates on access, so it is destroyed together with the component.
			Destroy( m_Mesh );
		}

		//------

		if( cBasicGameSetting.Instance != null ){
			// A new delegate built from the same method and target removes the earlier
			// subscription.
			cBasicGameSetting.Instance.Set_Language_Event -= new LanguageHandler( SetLanguage );
		}
	}
	
	// Use this for initialization
	protected virtual void Start () {

		// Font data must exist before the first CreatMesh, since Handle_Char_List reads Char_Dic
		// and m_FontFile.
		Load_Font_Data();

		Init_Mesh_Render();

		// Forces the first build on the next Update even when no property has changed.
		m_bNeed_Create_Mesh = true;
	}

	void Update () {

		if( !Application.isPlaying
		   && cBMP_Text.EditorTarget == this ) {
			// Clearing Char_Dic lets Load_Font_Data read Text_Atlas_Doc again, so atlas changes
			// show at once in the editor.
			Char_Dic = null;
			Load_Font_Data();

			m_bNeed_Create_Mesh = true;
		}

		if( m_bNeed_Create_Mesh ){

			CreatMesh();
		}
	}

	#endregion


	/// <summary>
	/// Parses Text_Atlas_Doc through FontLoader into m_FontFile and indexes its chars by ID into
	/// Char_Dic.
	/// </summary>
	private void Load_Font_Data()
	{
		// The font is loaded only once; after Char_Dic exists, changing Text_Atlas_Doc has no
		// effect until Char_Dic is cleared, as the editor target's Update does.
		if( Text_Atlas_Doc == null ||
		    Char_Dic != null ){

			return;
		}

		// Initialize dictionarys
		if( Char_Dic == null ){ Char_Dic = new Dictionary<int, FontChar> ();}

		// Load the font file

		m_FontFile = FontLoader.Load( Text_Atlas_Doc.text );

		Char_Dic.Clear();
		
		// When two chars share an ID, the first one read is kept and the later ones are dropped.
		for( int i = 0 ; i < m_FontFile.Chars.Count ; i++ )
		{
			if( !Char_Dic.ContainsKey( m_FontFile.Chars[ i ].ID ) ){
				Char_Dic.Add( m_FontFile.Chars[ i ].ID , m_FontFile.Chars[ i ] );
			}
		}

	}

	/// <summary>
	/// Ensures the object has a MeshFilter and a MeshRenderer, applies Text_Material, and picks the
	/// mesh that CreatMesh will write to; m_bMesh_Ready is set last.
	/// </summary>
	private void Init_Mesh_Render()
	{
		if( gameObject.GetComponent< MeshFilter >() == null ){
			gameObject.AddComponent( "MeshFilter" );
		}

		if( gameObject.GetComponent< MeshRenderer >() == null ){
			gameObject.AddComponent( "MeshRenderer" );
		}
		
		m_MeshFilter = gameObject.GetComponent< MeshFilter >();
		m_MeshRenderer = gameObject.GetComponent< MeshRenderer >();

		m_MeshRenderer.castShadows = false;
		m_MeshRenderer.receiveShadows = false;

		m_MeshRenderer.renderer.material = Text_Material;

		//Choose the default mesh, if there isn't one
		
			if( m_MeshFilter.sharedMesh == null  )
			{
				// An empty mesh is created when the filter has none, so the lookups below always
				// return a mesh.
				m_MeshFilter.sharedMesh = new Mesh();
			}
		
		if( Application.isPlaying ){
			// In play mode this object gets its own mesh instance; in the editor the shared mesh
			// is written directly.
			m_Mesh = m_MeshFilter.mesh;
		}
		else{
			m_Mesh = m_MeshFilter.sharedMesh;
		}

		m_bMesh_Ready = true;
	}

	/// <summary>
	/// Turns m_Text into lines and fills m_Text_Char_List with each drawable glyph and its position
	/// in local units; CreatMesh reads only that list afterwards. Positions follow from the font's
	/// LineHeight, the anchor, the vertical shift and the alignment.
	/// </summary>
	protected void Handle_Char_List()
	{
		string targetStr = m_Text;

		if ( string.IsNullOrEmpty (targetStr) ) {
			// A single space keeps empty text from producing no lines; if the font has neither a
			// space nor '?', the result still holds no glyphs.
			targetStr = " ";
		}
		
		string[] strArray = null;

		if ( Max_Length <= 0 ) {
		
			// The pattern matches a literal backslash followed by n, as typed into a serialized
			// string; only when that finds nothing is the text split on real newline characters.
			strArray = Regex.Split ( targetStr, "\\\\n" );

			// 複合字串用 不起作用 , 只好用單斜線
			if( strArray.Length == 1 ){
				strArray	= Regex.Split ( targetStr, "\n" );
			}
		}

		else {

			List< string > list = new List< string >();
			
			string temp = string.Empty;
			float temp_width = 0;
			
			// In this branch the text is wrapped purely by width, and newline characters are
			// measured like any other char. Example: with Max_Length 100 and glyphs 30 wide, the
			// sum reaches 120 on the fourth glyph, so the line closes after four glyphs and can
			// run past Max_Length by its last glyph.
			foreach ( char item in targetStr ) {
				
				int key = ( int ) item; // unicode
				
				if( Char_Dic.ContainsKey( key ) ) {
					
					FontChar fc = Char_Dic[ key ];

					// Widths here follow the same space rule as the per-line width below.
					if ( fc.ID == 32 )
					{
						if ( m_Space_length > 0 ) {
							temp_width += m_Space_length;
						}
						else{						
							temp_width += fc.Width + fc.XOffset;
						}
					}
					else{

						temp_width += fc.Width + fc.XOffset;
					}

					temp += item;
				}
				else if( Char_Dic.ContainsKey( 63 ) ){
					// 找不到匹配的字 , 以 問號取代
					temp_width += ( Char_Dic[ 63 ].Width + Char_Dic[ 63 ].XOffset ) ;
					temp += "?";
				}

				if ( temp_width >= Max_Length ) {
					
					list.Add( temp );
					temp = string.Empty;
					temp_width = 0;
				}
			}
			
			// The remainder becomes the last line; it is an empty string when the final glyph
			// closed a line.
			list.Add( temp );
			
			strArray = list.ToArray();
		}
	
		//-------
	
		int lineIndex = 0;
	
		// Cleared on each call, so the list only ever holds the glyphs of the current text.
		m_Text_Char_List.Clear();
		//----
		
		for( int i = 0 ; i < strArray.Length ; i ++ )
		{
			List< cChar_Line_Data > line_Char_List = new List< cChar_Line_Data >();
			
			//----------------------
			
			foreach( char item in strArray[ i ] )
			{
				int key = ( int ) item; // unicode
	
				cChar_Line_Data charData = new cChar_Line_Data();
	
				if( Char_Dic.ContainsKey( key ) ) {
				
					charData.FontChar = Char_Dic[ key ];

				}
				else if ( Char_Dic.ContainsKey( 63 ) ) {

					charData.FontChar = Char_Dic[ 63 ];
				}
				// A glyph the font lacks, with no '?' to stand in, is left out.
				else continue;

				line_Char_List.Add( charData );
			}
	
			//----------------------
	
			//計算一行寬度
			float targetWidth = 0;
			for( int w = 0 ; w < line_Char_List.Count ; w++ )
			{
				if ( line_Char_List [ w ].FontChar.ID == 32 && m_Space_length > 0 )
				{
					targetWidth += m_Space_length;
				}
				else{
					targetWidth += line_Char_List[ w ].FontChar.Width ;// width head距離 + body + tail距離 的話 , head 和 tail 會過度切割 ...
					targetWidth += line_Char_List[ w ].FontChar.XOffset;
				}
			}
			//----------------------
	
			Vector2 pivot = Vector2.zero;
	
			if( m_Text_Shift == BMP_Text_Shift.Mid ){ 
				pivot.y += strArray.Length * m_FontFile.Common.LineHeight / 2; }
			else if( m_Text_Shift == BMP_Text_Shift.Up ){ 
				pivot.y += strArray.Length * m_FontFile.Common.LineHeight ; }

			// Each later line sits one LineHeight lower. For example, with LineHeight 32, line 2
			// (lineIndex 2) starts 64 units below line 0.
			pivot.y -= ( m_FontFile.Common.LineHeight * lineIndex );
	
			if ( i == 0 || Text_Align == BMP_Text_Align.None ){
				if ( m_Text_Anchor == BMP_Text_Anchor.Lower_Right
				    || m_Text_Anchor == BMP_Text_Anchor.Middle_Right
				    || m_Text_Anchor == BMP_Text_Anchor.Upper_Right ) {
					pivot.x -= targetWidth;
				}
				else if ( m_Text_Anchor == BMP_Text_Anchor.Lower_Center
						 || m_Text_Anchor == BMP_Text_Anchor.Middle_Center
						 || m_Text_Anchor == BMP_Text_Anchor.Upper_Center  ) {
					pivot.x -= targetWidth / 2.0f;
				}
			}
			else{  // m_Text_Align == BMP_Text_Align.Left
				if( i > 0 && Text_Align == BMP_Text_Align.Left ) {
					pivot.x = m_fFirst_Line_X_Pos;
				}
			}

			//----------

			if( i == 0 ){
				// Stored for the Left alignment branch of the later lines in this same call.
				m_fFirst_Line_X_Pos = pivot.x;
			}

			//--------------------------------

			if ( m_Text_Anchor == BMP_Text_Anchor.Lower_Left 
				    || m_Text_Anchor == BMP_Text_Anchor.Lower_Center
				    || m_Text_Anchor == BMP_Text_Anchor.Lower_Right ) {
				// Lower anchors raise the text by one LineHeight and middle anchors by half of
				// one; upper anchors add nothing.
				pivot.y += m_FontFile.Common.LineHeight;
			}
			else if ( m_Text_Anchor == BMP_Text_Anchor.Middle_Left
				    || m_Text_Anchor == BMP_Text_Anchor.Middle_Center
				    || m_Text_Anchor == BMP_Text_Anchor.Middle_Right ) {
				pivot.y += m_FontFile.Common.LineHeight / 2.0f;
			}

			for( int j = 0 ; j < line_Char_List.Count ; j++){

				// A space with a custom length is placed at the pen and advances by exactly that
				// length; other glyphs first move by XOffset, so Pos is the left edge of the drawn
				// glyph, then advance by Width.
				if( line_Char_List[ j ].FontChar.ID == 32 && m_Space_length > 0 ) {
					line_Char_List[ j ].Pos = pivot;
					pivot.x += m_Space_length;
				}
				else{
					pivot.x += line_Char_List[ j ].FontChar.XOffset;
					line_Char_List[ j ].Pos = pivot;
					pivot.x += line_Char_List[ j ].FontChar.Width;
				}
			}

			//----------

			m_Text_Char_List.AddRange( line_Char_List );

			//----
	
			lineIndex++;
		}
	
		//----------------------
	
	}
	
	/// <summary>
	/// Rebuilds the mesh from scratch: Handle_Char_List lays out the glyphs, then each glyph
	/// becomes four vertices, four UVs, six triangle indices and four vertex colors.
	/// </summary>
	protected virtual void CreatMesh()
	{
		if (!m_bMesh_Ready){ return; }
				
		//-----

		m_Mesh.Clear();

		//------

		Handle_Char_List();
		//------

		if ( !Have_Shadow ) { // 沒有陰影的情況

			// Vertex f*4+0 is the glyph's top-left corner, +1 top-right, +2 bottom-right and +3
			// bottom-left; the top sits YOffset below Pos.y and the bottom a further Height below.
			m_Vertices = new Vector3[ 4 * m_Text_Char_List.Count ];
			
			// U is the atlas X over ScaleW, and V is ScaleH minus the atlas Y over ScaleH, so a Y
			// counted from the atlas top maps into UV space counted from the bottom. Example: with
			// ScaleH 256, a glyph at Y 10 with Height 20 gets V 246/256 at its top and 226/256 at
			// its bottom.
			m_UV = new Vector2[ 4 * m_Text_Char_List.Count ];
			
			int[] triangles = new int[ 6 * m_Text_Char_List.Count ];
			
			for( int f = 0 ; f < m_Text_Char_List.Count ; f++ )
			{
				// head ---- tail
				//  |         |
				// foot ---- body
				
				//----
				
				m_Vertices[ ( f * 4 + 0 ) ] = new Vector3(               
				                                          m_Text_Char_List[ f ].Pos.x ,
				                                          m_Text_Char_List[ f ].Pos.y - m_Text_Char_List[ f ].FontChar.YOffset ,  
				                                          0 );
				//----
				
				m_Vertices[ ( f * 4 + 1 ) ] = new Vector3(                 
				                                          ( m_Text_Char_List[ f ].FontChar.Width ) + m_Text_Char_List[ f ].Pos.x ,
				                                          m_Text_Char_List[ f ].Pos.y - m_Text_Char_List[ f ].FontChar.YOffset ,
				                                          0 );
				
				//----
				
				m_Vertices[ ( f * 4 + 2 ) ] = new Vector3(               
				                                          ( m_Text_Char_List[ f ].FontChar.Width ) + m_Text_Char_List[ f ].Pos.x ,
				                                          m_Text_Char_List[ f ].Pos.y - m_Text_Char_List[ f ].FontChar.YOffset - m_Text_Char_List[ f ].FontChar.Height ,  
				                                          0 );
				
				//----
				
				m_Vertices[ ( f * 4 + 3 ) ] = new Vector3(                 
				                                          m_Text_Char_List[ f ].Pos.x ,
				                                          m_Text_Char_List[ f ].Pos.y - m_Text_Char_List[ f ].FontChar.YOffset - m_Text_Char_List[ f ].FontChar.Height ,
				                                          0 );
				
				//-------------------
				//-------------------
				
				m_UV[ ( f * 4 + 0 ) ] = new Vector2(
				                                    ( m_Text_Char_List[ f ].FontChar.X ) / m_FontFile.Common.ScaleW ,
				                                    ( m_FontFile.Common.ScaleH - m_Text_Char_List[ f ].FontChar.Y ) / m_FontFile.Common.ScaleH );
				//----
				
				m_UV[ ( f * 4 + 1 ) ] = new Vector2(
				                                    ( m_Text_Char_List[ f ].FontChar.X + m_Text_Char_List[ f ].FontChar.Width ) / m_FontFile.Common.ScaleW ,
				                                    ( m_FontFile.Common.ScaleH - m_Text_Char_List[ f ].FontChar.Y ) / m_FontFile.Common.ScaleH );
				
				//----
				
				m_UV[ ( f * 4 + 2 ) ] = new Vector2(
				                                    ( m_Text_Char_List[ f ].FontChar.X + m_Text_Char_List[ f ].FontChar.Width ) / m_FontFile.Common.ScaleW ,
				                                    ( m_FontFile.Common.ScaleH  - ( m_Text_Char_List[ f ].FontChar.Y + m_Text_Char_List[ f ].FontChar.Height ) ) / m_FontFile.Common.ScaleH );
				
				//----
				
				m_UV[ ( f * 4 + 3 ) ] = new Vector2(
				                                    ( m_Text_Char_List[ f ].FontChar.X ) / m_FontFile.Common.ScaleW  ,
				                                    ( m_FontFile.Common.ScaleH  - ( m_Text_Char_List[ f ].FontChar.Y + m_Text_Char_List[ f ].FontChar.Height ) ) / m_FontFile.Common.ScaleH );
				
				// Two triangles per quad, top-left, top-right, bottom-left and then top-right,
				// bottom-right, bottom-left, both wound the same way.
				triangles[ ( f * 6 + 0 ) ] = ( f * 4 + 0 );
				triangles[ ( f * 6 + 1 ) ] = ( f * 4 + 1 ); 
				triangles[ ( f * 6 + 2 ) ] = ( f * 4 + 3 );
				
				triangles[ ( f * 6 + 3 ) ] = ( f * 4 + 1 );
				triangles[ ( f * 6 + 4 ) ] = ( f * 4 + 2 );
				triangles[ ( f * 6 + 5 ) ] = ( f * 4 + 3 );
			}
			
			// Vertices are assigned before triangles so no index points past the vertex array; the
			// Clear at the start allows a shorter vertex array than the previous build had.
			m_Mesh.vertices = m_Vertices;
			m_Mesh.triangles = triangles;
			m_Mesh.uv = m_UV;

			// One color per vertex; every vertex of every glyph gets m_TextColor.
			Color[] colors = new Color[ 4 * m_Text_Char_List.Count ];

			for( int f = 0 ; f < colors.Length ; f++ )
			{
				colors[ f ] = m_TextColor;
			}
	
			m_Mesh.colors = colors;
		
		}

		else { // 有陰影的情況

			
			// With a shadow the arrays are doubled: quads 0 to N-1 are the shadow copies and quads
			// N to 2N-1 the text. Example: 3 glyphs give 24 vertices, 0 to 11 for the shadow and
			// 12 to 23 for the text.
			m_Vertices = new Vector3[ 4 * m_Text_Char_List.Count * 2 ];
			
			m_UV = new Vector2[ 4 * m_Text_Char_List.Count * 2 ];
			
			int[] triangles = new int[ 6 * m_Text_Char_List.Count * 2 ];

			//---

			Color[] colors = new Color[ 4 * m_Text_Char_List.Count * 2 ];

			//---


			for( int f = 0 ; f < m_Text_Char_List.Count ; f++ )
			{
				// head ---- tail
				//  |         |
				// foot ---- body
				
				//----
				
				m_Vertices[ ( f * 4 + 0 ) ] = new Vector3(               
				                                          m_Text_Char_List[ f ].Pos.x + ShadowOffset.x ,  
				                                          m_Text_Char_List[ f ].Pos.y - m_Text_Char_List[ f ].FontChar.YOffset + ShadowOffset.y ,  
				                                          ShadowOffset.z );
				
				//----
				
				m_Vertices[ ( f * 4 + 1 ) ] = new Vector3(                 
				                                          ( m_Text_Char_List[ f ].FontChar.Width ) + m_Text_Char_List[ f ].Pos.x + ShadowOffset.x ,  
				                                          m_Text_Char_List[ f ].Pos.y - m_Text_Char_List[ f ].FontChar.YOffset + ShadowOffset.y ,  
				                                          ShadowOffset.z );
				
				//----
				
				m_Vertices[ ( f * 4 + 2 ) ] = new Vector3(               
				                                          ( m_Text_Char_List[ f ].FontChar.Width ) + m_Text_Char_List[ f ].Pos.x + ShadowOffset.x ,  
				                                          m_Text_Char_List[ f ].Pos.y - m_Text_Char_List[ f ].FontChar.YOffset - m_Text_Char_List[ f ].FontChar.Height + ShadowOffset.y ,  
				                                          ShadowOffset.z );
				
				//----
				
				m_Vertices[ ( f * 4 + 3 ) ] = new Vector3(                 
				                                          m_Text_Char_List[ f ].Pos.x + ShadowOffset.x , 
				                                          m_Text_Char_List[ f ].Pos.y - m_Text_Char_List[ f ].FontChar.YOffset - m_Text_Char_List[ f ].FontChar.Height + ShadowOffset.y ,  
				                                          ShadowOffset.z );
				
				//-------------------
				//-------------------
				
				m_UV[ ( f * 4 + 0 ) ] = new Vector2(
				                                    ( m_Text_Char_List[ f ].FontChar.X ) / m_FontFile.Common.ScaleW ,
				                                    ( m_FontFile.Common.ScaleH - m_Text_Char_List[ f ].FontChar.Y ) / m_FontFile.Common.ScaleH );
				//----
				
				m_UV[ ( f * 4 + 1 ) ] = new Vector2(
				                                    ( m_Text_Char_List[ f ].FontChar.X + m_Text_Char_List[ f ].FontChar.Width ) / m_FontFile.Common.ScaleW ,
				                                    ( m_FontFile.Common.ScaleH - m_Text_Char_List[ f ].FontChar.Y ) / m_FontFile.Common.ScaleH );
				
				//----
				
				m_UV[ ( f * 4 + 2 ) ] = new Vector2(
				                                    ( m_Text_Char_List[ f ].FontChar.X + m_Text_Char_List[ f ].FontChar.Width ) / m_FontFile.Common.ScaleW ,
				                                    ( m_FontFile.Common.ScaleH  - ( m_Text_Char_List[ f ].FontChar.Y + m_Text_Char_List[ f ].FontChar.Height ) ) / m_FontFile.Common.ScaleH );
				
				//----
				
				m_UV[ ( f * 4 + 3 ) ] = new Vector2(
				                                    ( m_Text_Char_List[ f ].FontChar.X ) / m_FontFile.Common.ScaleW  ,
				                                    ( m_FontFile.Common.ScaleH  - ( m_Text_Char_List[ f ].FontChar.Y + m_Text_Char_List[ f ].FontChar.Height ) ) / m_FontFile.Common.ScaleH );
				
				// Same index pattern as the plain branch, offset only through f.
				triangles[ ( f * 6 + 0 ) ] = ( f * 4 + 0 );
				triangles[ ( f * 6 + 1 ) ] = ( f * 4 + 1 ); 
				triangles[ ( f * 6 + 2 ) ] = ( f * 4 + 3 );
				
				triangles[ ( f * 6 + 3 ) ] = ( f * 4 + 1 );
				triangles[ ( f * 6 + 4 ) ] = ( f * 4 + 2 );
				triangles[ ( f * 6 + 5 ) ] = ( f * 4 + 3 );

				// Shadow quads use m_ShadowColor; they are moved by ShadowOffset in x and y and
				// placed at depth ShadowOffset.z, while the text quads stay at z 0.
				colors[ ( f * 4 ) ] = m_ShadowColor;
				colors[ ( f * 4 ) + 1 ] = m_ShadowColor;
				colors[ ( f * 4 ) + 2 ] = m_ShadowColor;
				colors[ ( f * 4 ) + 3 ] = m_ShadowColor;
			}

			for( int f = 0 ; f < m_Text_Char_List.Count ; f++ )
			{
				// head ---- tail
				//  |         |
				// foot ---- body
				
				//----
				
				m_Vertices[ ( ( f + m_Text_Char_List.Count ) * 4 + 0 ) ] = new Vector3(               
				                                          m_Text_Char_List[ f ].Pos.x ,
				                                          m_Text_Char_List[ f ].Pos.y - m_Text_Char_List[ f ].FontChar.YOffset ,  
				                                          0 );
				
				//----
				
				m_Vertices[ ( ( f + m_Text_Char_List.Count ) * 4 + 1 ) ] = new Vector3(                 
				                                          ( m_Text_Char_List[ f ].FontChar.Width ) + m_Text_Char_List[ f ].Pos.x ,
				                                          m_Text_Char_List[ f ].Pos.y - m_Text_Char_List[ f ].FontChar.YOffset ,
				                                          0 );
				
				//----
				
				m_Vertices[ ( ( f + m_Text_Char_List.Count ) * 4 + 2 ) ] = new Vector3(               
				                                          ( m_Text_Char_List[ f ].FontChar.Width ) + m_Text_Char_List[ f ].Pos.x ,
				                                          m_Text_Char_List[ f ].Pos.y - m_Text_Char_List[ f ].FontChar.YOffset - m_Text_Char_List[ f ].FontChar.Height ,  
				                                          0 );
				
				//----
				
				m_Vertices[ ( ( f + m_Text_Char_List.Count ) * 4 + 3 ) ] = new Vector3(                 
				                                          m_Text_Char_List[ f ].Pos.x ,
				                                          m_Text_Char_List[ f ].Pos.y - m_Text_Char_List[ f ].FontChar.YOffset - m_Text_Char_List[ f ].FontChar.Height ,
				                                          0 );
				
				//-------------------
				//-------------------
				
				m_UV[ ( ( f + m_Text_Char_List.Count ) * 4 + 0 ) ] = new Vector2(
				                                    ( m_Text_Char_List[ f ].FontChar.X ) / m_FontFile.Common.ScaleW ,
				                                    ( m_FontFile.Common.ScaleH - m_Text_Char_List[ f ].FontChar.Y ) / m_FontFile.Common.ScaleH );
				//----
				
				m_UV[ ( ( f + m_Text_Char_List.Count ) * 4 + 1 ) ] = new Vector2(
				                                    ( m_Text_Char_List[ f ].FontChar.X + m_Text_Char_List[ f ].FontChar.Width ) / m_FontFile.Common.ScaleW ,
				                                    ( m_FontFile.Common.ScaleH - m_Text_Char_List[ f ].FontChar.Y ) / m_FontFile.Common.ScaleH );
				
				//----
				
				m_UV[ ( ( f + m_Text_Char_List.Count ) * 4 + 2 ) ] = new Vector2(
				                                    ( m_Text_Char_List[ f ].FontChar.X + m_Text_Char_List[ f ].FontChar.Width ) / m_FontFile.Common.ScaleW ,
				                                    ( m_FontFile.Common.ScaleH  - ( m_Text_Char_List[ f ].FontChar.Y + m_Text_Char_List[ f ].FontChar.Height ) ) / m_FontFile.Common.ScaleH );
				
				//----
				
				m_UV[ ( ( f + m_Text_Char_List.Count ) * 4 + 3 ) ] = new Vector2(
				                                    ( m_Text_Char_List[ f ].FontChar.X ) / m_FontFile.Common.ScaleW  ,
				                                    ( m_FontFile.Common.ScaleH  - ( m_Text_Char_List[ f ].FontChar.Y + m_Text_Char_List[ f ].FontChar.Height ) ) / m_FontFile.Common.ScaleH );
				
				// Each text quad's indices add N to the quad number so they refer to the second
				// half of the vertex array; in the index list the text triangles follow all shadow
				// triangles.
				triangles[ ( ( f + m_Text_Char_List.Count ) * 6 + 0 ) ] = ( ( f + m_Text_Char_List.Count ) * 4 + 0 );
				triangles[ ( ( f + m_Text_Char_List.Count ) * 6 + 1 ) ] = ( ( f + m_Text_Char_List.Count ) * 4 + 1 ); 
				triangles[ ( ( f + m_Text_Char_List.Count ) * 6 + 2 ) ] = ( ( f + m_Text_Char_List.Count ) * 4 + 3 );
				
				triangles[ ( ( f + m_Text_Char_List.Count ) * 6 + 3 ) ] = ( ( f + m_Text_Char_List.Count ) * 4 + 1 );
				triangles[ ( ( f + m_Text_Char_List.Count ) * 6 + 4 ) ] = ( ( f + m_Text_Char_List.Count ) * 4 + 2 );
				triangles[ ( ( f + m_Text_Char_List.Count ) * 6 + 5 ) ] = ( ( f + m_Text_Char_List.Count ) * 4 + 3 );

				colors[ ( ( f + m_Text_Char_List.Count ) * 4 ) ] = m_TextColor;
				colors[ ( ( f + m_Text_Char_List.Count ) * 4 ) + 1 ] = m_TextColor;
				colors[ ( ( f + m_Text_Char_List.Count ) * 4 ) + 2 ] = m_TextColor;
				colors[ ( ( f + m_Text_Char_List.Count ) * 4 ) + 3 ] = m_TextColor;
			}
			
			m_Mesh.vertices = m_Vertices;
			m_Mesh.triangles = triangles;
			m_Mesh.uv = m_UV;

			m_Mesh.colors = colors;
		}
		
		//---

		m_bNeed_Create_Mesh = false;

	}
	
	/// <summary>
	/// Handler for the language event. It stores the language even when no data exists for it, so
	/// later NextText, Set_Text_Index and Set_Text_Tag calls use it; the current entry is reloaded
	/// only when ML_Dic has that language, and the index is checked before the tag.
	/// </summary>
	void SetLanguage( SystemLanguage language )
	{
		m_Language = language;

		//----------
		
		if( ML_Dic == null ){ return; }

		if( !ML_Dic.ContainsKey( language ) ){ return; }
		
		//-----

		if( m_Current_Text_Index >= 0 ){
			
			// The entry must exist in the new language: an index past its array throws
			// IndexOutOfRangeException and a missing tag throws KeyNotFoundException.
			m_ML_Ele = ML_Dic[ language ].Xml_Ele_Array[ m_Current_Text_Index ];
			Apply_Ele_Data();
		}
		else if( !string.IsNullOrEmpty( m_strTag ) ){
			
			m_ML_Ele = ML_Dic[ language ].Xml_Ele_Dic[ m_strTag ];
			Apply_Ele_Data();
		}

	}

	/// <summary>
	/// Steps to the next indexed entry, using English when the current language has no data, and
	/// returns null without changing anything at the end of the array. From the starting index of
	/// -1, the first call selects entry 0.
	/// </summary>
	public XmlElement NextText()
	{
		if( ML_Dic == null ){ return null; }
		
		//-----
		
		SystemLanguage target = m_Language;
		
		if( !ML_Dic.ContainsKey( m_Language ) )
		{	target = SystemLanguage.English;	}

		//-----

		if( ML_Dic[ target ].Xml_Ele_Array.Length > ( m_Current_Text_Index + 1 ) ){

			m_Current_Text_Index ++;
		}
		else{
			return null;
		}

		//-----
		
		m_ML_Ele = ML_Dic[ target ].Xml_Ele_Array[ m_Current_Text_Index ];
		
		Apply_Ele_Data();

		return m_ML_Ele;
	}

	/// <summary>
	/// Selects the entry at index in the current language, or in English when that language has no
	/// data; an index at or past the array length returns null and keeps the old entry.
	/// </summary>
	public XmlElement Set_Text_Index( int index )
	{
		if( ML_Dic == null ){ return null; }
		
		//-----
		
		SystemLanguage target = m_Language;
		
		if( !ML_Dic.ContainsKey( m_Language ) )
		{	target = SystemLanguage.English;	}
		
		//-----
		
		if( ML_Dic[ target ].Xml_Ele_Array.Length > index ){
			
			m_Current_Text_Index = index;
		}
		else{
			return null;
		}
		
		//-----
		
		m_ML_Ele = ML_Dic[ target ].Xml_Ele_Array[ m_Current_Text_Index ];
		
		Apply_Ele_Data();
		
		return m_ML_Ele;
	}

	/// <summary>
	/// Uses the same language fallback and returns null for an unknown tag. It leaves
	/// m_Current_Text_Index as it is, and SetLanguage checks the index first, so once any index was
	/// chosen a language change reloads by index, not by tag.
	/// </summary>
	public XmlElement Set_Text_Tag( string tag )
	{
		if( ML_Dic == null ){ return null; }
		
		//-----
		
		SystemLanguage target = m_Language;
		
		if( !ML_Dic.ContainsKey( m_Language ) )
		{	target = SystemLanguage.English;	}
		
		//-----
		
		if( ML_Dic[ target ].Xml_Ele_Dic.ContainsKey( tag ) ){
			
			m_strTag = tag;

		}else{
			return null;
		}
		
		//-----
		
		m_ML_Ele = ML_Dic[ target ].Xml_Ele_Dic[ m_strTag ];
		
		Apply_Ele_Data();
		
		return m_ML_Ele;
	}

	/// <summary>
	/// Copies the chosen element into the component: the scale comes from the "scale" attribute
	/// through DalnetraTool.String_To_V3, or falls back to the Awake scale so an earlier element's
	/// scale does not remain. The text is the value of the element's first child node, and the flag
	/// is raised here because m_Text is written directly rather than through the Text setter.
	/// </summary>
	private void Apply_Ele_Data()
	{
		// look for scale
		
		if( m_ML_Ele.HasAttribute( "scale" ) )
		{
			transform.localScale = DalnetraTool.String_To_V3 ( m_ML_Ele.GetAttribute( "scale" ) );
		}
		else{
			transform.localScale = m_Original_Scale;
		}
		
		// look for text
		
		m_Text = m_ML_Ele.FirstChild.Value;
		
		m_bNeed_Create_Mesh = true;
	}
}
