// Stand-in for the host framework that loads the Performer plug-in: writes an object as XML (its
// type and the public read/write properties a designer would save, as text through their
// TypeConverters) and reads it back into a new instance.
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace EPControl
{
	public class ObjectXMLSerializer
	{
		public string WriteXMLString( object obj )
		{	if ( obj == null )
				return null;
			StringWriter sw = new StringWriter();
			XmlTextWriter w = new XmlTextWriter( sw );
			w.WriteStartElement( "Object" );
			w.WriteAttributeString( "type" , obj.GetType().AssemblyQualifiedName );
			foreach ( PropertyDescriptor p in TypeDescriptor.GetProperties( obj ) )
			{	if ( p.IsReadOnly || p.SerializationVisibility != DesignerSerializationVisibility.Visible )
					continue;
				try
				{	if ( !p.ShouldSerializeValue( obj ) || !p.Converter.CanConvertFrom( typeof(string) ) )
						continue;
					string s = p.Converter.ConvertToInvariantString( p.GetValue( obj ) );
					w.WriteStartElement( "Property" );
					w.WriteAttributeString( "name" , p.Name );
					w.WriteString( s );
					w.WriteEndElement();
				}
				catch
				{
				}
			}
			w.WriteEndElement();
			w.Close();
			return sw.ToString();
		}
		/// <summary>
		/// A type that cannot be made, and properties that cannot be set, are listed in errors.
		/// </summary>
		public object ReadXML( string xml , ArrayList errors )
		{	if ( xml == null || xml.Length == 0 )
				return null;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml( xml );
			string type = doc.DocumentElement.GetAttribute( "type" );
			object obj;
			try
			{	obj = Activator.CreateInstance( Type.GetType( type , true ) );
			}
			catch( Exception err )
			{	errors.Add( type + ": " + err.Message );
				return null;
			}
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties( obj );
			foreach ( XmlElement e in doc.DocumentElement.SelectNodes( "Property" ) )
			{	string name = e.GetAttribute( "name" );
				try
				{	PropertyDescriptor p = props[name];
					p.SetValue( obj , p.Converter.ConvertFromInvariantString( e.InnerText ) );
				}
				catch( Exception err )
				{	errors.Add( name + ": " + err.Message );
				}
			}
			return obj;
		}
	}
}
