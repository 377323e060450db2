/*
 * Translates UI strings through a static table from original text to translation, filled from a
 * language resource under Resources/Lang in either binary gettext MO form (LoadMO) or text PO form
 * (LoadLanguage). Each loader clears the table before filling it, so only the last loaded file is
 * in effect, and _ looks strings up, returning the key itself when there is no usable translation.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;


/// <summary>
/// S("汉字")
/// </summary>
public class S {
    private struct StringOffsetTable
    {
        public Int32 Length;
        public Int32 Offset;
    };

    /// <summary>
    /// Null means no language is loaded and _ returns keys unchanged.
    /// </summary>
    private static Hashtable textTable = null;

    private static string[] ReadStrings( BinaryReader reader, Int32 offset, Int32 length )
    {
        reader.BaseStream.Seek( offset, SeekOrigin.Begin );
        byte[] bytes = reader.ReadBytes( length );
        // Strings are decoded as UTF-8 and split on NUL; callers keep only the first part, so
        // plural forms beyond the first are dropped.
        return Encoding.GetEncoding( "utf-8" ).GetString( bytes, 0, bytes.Length ).Split( '\0' );
    }

    public static bool LoadMO( string filename )
    {
        string assetpath = "Lang/" + filename;
        TextAsset bytesAsset = (TextAsset)Resources.Load( assetpath, typeof( TextAsset ) );

        if ( bytesAsset == null )
        {
            Debug.LogError( "[GetText] " + assetpath + " file not found." );
            return false;

        }

        Debug.Log( "[GetText] loading: " + assetpath );

        if ( textTable == null )
            textTable = new Hashtable();

        textTable.Clear();

        MemoryStream stream = new MemoryStream( bytesAsset.bytes );

        BinaryReader reader = new BinaryReader( stream );
        // Header fields are read in MO order: magic, revision, string count, then the offsets of
        // the original and translation tables; the magic and revision are only logged.
        uint magic = reader.ReadUInt32();
        Debug.Log( "magicNumber: " + magic );
        int revision = reader.ReadInt32();
        Debug.Log( "revision: " + revision );
        int count = reader.ReadInt32();
        Debug.Log( "stringCount: " + count );
        int ostOffset = reader.ReadInt32();
        Debug.Log( "originalTableOffset: " + ostOffset );
        int tstOffset = reader.ReadInt32();
        Debug.Log( "translationTableOffset: " + tstOffset );

        // Each table holds count pairs of length and offset, read from its own offset, and entry i
        // of one table pairs with entry i of the other.
        StringOffsetTable[] OSTable = new StringOffsetTable[count];
        StringOffsetTable[] TSTable = new StringOffsetTable[count];
        reader.BaseStream.Seek( ostOffset, SeekOrigin.Begin );
        for ( int i = 0; i < count; ++i )
        {
            OSTable[i].Length = reader.ReadInt32();
            OSTable[i].Offset = reader.ReadInt32();
        }
        reader.BaseStream.Seek( tstOffset, SeekOrigin.Begin );
        for ( int i = 0; i < count; ++i )
        {
            TSTable[i].Length = reader.ReadInt32();
            TSTable[i].Offset = reader.ReadInt32();
        }
        for ( int i = 0; i < count; ++i )
        {
            string[] ost = ReadStrings( reader, OSTable[i].Offset, OSTable[i].Length );
            string[] tst = ReadStrings( reader, TSTable[i].Offset, TSTable[i].Length );
            if ( ost.Length == 0 || tst.Length == 0 )
            {
                continue;
            }
            // On a repeated original string the first translation is kept.
            if ( !textTable.ContainsKey( ost[0] ) )
            {
                textTable.Add( ost[0], tst[0] );
            }
        }

        OSTable = null;
        TSTable = null;
        reader.Close();
        stream.Close();
        reader = null;
        stream = null;
        Resources.UnloadAsset( bytesAsset );
        return true;
    }

    public static bool LoadLanguage( string filename )
    {
        // A null name switches back to untranslated text and reports false.
        if ( filename == null )
        {
            Debug.Log( "[GetText] loading default language." );
            textTable = null;
            return false;
        }

        string assetPath = "Lang/" + filename;
        
        TextAsset bytesAsset = ( TextAsset )Resources.Load( assetPath, typeof( TextAsset ) );

        if ( bytesAsset == null )
        {
            Debug.LogError( "[GetText] " + assetPath + " file not found." );
            return false;

        }

        Debug.Log( "[GetText] loading: " + assetPath );

        if ( textTable == null )
            textTable = new Hashtable();

        textTable.Clear();

        StringReader r = new StringReader( bytesAsset.text );
        
        string key = null;
        string val = null;
        string line = null;
        // A pending pair is committed at the start of the next line, and the final pair after the
        // loop, so a msgid and its msgstr need not be adjacent, but a new msgid before the msgstr
        // overwrites the key.
        while ( ( line = r.ReadLine() ) != null )
        {
            if ( key != null && val != null )
            {
                if ( !textTable.ContainsKey( key ) )
                {
                    textTable.Add( key, val );
                }

                key = null;
                val = null;
            }

            if ( line.StartsWith( "msgid \"" ) )
            {
                // Strips the prefix and the last character; e.g. msgid "Hello" (13 chars) gives
                // Substring(7, 5) = Hello. Only single-line entries are read, and escape sequences
                // are kept as written.
                key = line.Substring( 7, line.Length - 8 );
            }

            else if ( line.StartsWith( "msgstr \"" ) )
            {
                val = line.Substring( 8, line.Length - 9 );
            }
        }
        if ( key != null && val != null && !textTable.ContainsKey( key ) )
        {
            textTable.Add( key, val );
        }

        r.Close();
        Resources.UnloadAsset(bytesAsset);
        
        return true;
    }

    
    public static string _(string key)
    {
        // An empty translation counts as missing, and a null key is returned as null.
        if ( key != null && textTable != null && textTable.ContainsKey( key ) )
        {
            string val = ( string )textTable[key];
            if ( val.Length > 0 )
                key = val;
        }
        return key;
    }
}
