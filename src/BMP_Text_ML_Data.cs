/*
 * Parses a multilingual XML TextAsset into one BMP_Text_ML_Data per SystemLanguage element. Each
 * entry keeps its Text elements in document order and, for those with a tag attribute, also looks
 * them up by tag. Load_ML_Doc caches the result per TextAsset in a static dictionary, so each
 * asset is parsed once and later calls return the same objects.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;
using UnityEngine;

[AddComponentMenu("DALNETRA/BMP_Text")]
public class BMP_Text_ML_Data{
	public SystemLanguage Language;
	public XmlElement[] Xml_Ele_Array;
	public Dictionary<string,XmlElement> Xml_Ele_Dic;
	
	static Dictionary<TextAsset,Dictionary<SystemLanguage,BMP_Text_ML_Data> > ML_Doc_Dic=new Dictionary<TextAsset,Dictionary<SystemLanguage,BMP_Text_ML_Data>>();
	public static Dictionary<SystemLanguage,BMP_Text_ML_Data> Load_ML_Doc(TextAsset ML_Doc){
		if(ML_Doc_Dic.ContainsKey(ML_Doc)&&ML_Doc_Dic[ML_Doc]!=null){
			return ML_Doc_Dic[ML_Doc];
		}
		Dictionary<SystemLanguage,BMP_Text_ML_Data> ml_dic=new Dictionary<SystemLanguage, BMP_Text_ML_Data>();
		XmlReader reader=XmlReader.Create(new StringReader(ML_Doc.text));
		XmlDocument doc=new XmlDocument();
		doc.Load(reader);
		reader.Close();
		
		XmlElement xml_root=doc.DocumentElement;
		XmlElement xml_ele=null;
		XmlNodeList xml_list=null;
		if(xml_root!=null){
			xml_list = xml_root.SelectNodes("SystemLanguage");
			for(int i=0;i<xml_list.Count;i++){
				BMP_Text_ML_Data ml_data=new BMP_Text_ML_Data();
				ml_data.Xml_Ele_Dic=new Dictionary<string, XmlElement>();
				xml_ele=(XmlElement)xml_list[i];
				// The L attribute must spell a SystemLanguage enum name exactly, since Enum.Parse
				// throws on any other value.
				ml_data.Language=(SystemLanguage)Enum.Parse(typeof(SystemLanguage),xml_ele.GetAttribute("L"));
				XmlNodeList text_list=xml_ele.SelectNodes("Text");
				ml_data.Xml_Ele_Array=new XmlElement[text_list.Count];
				for(int j=0;j<text_list.Count;j++){
					XmlElement ml_text=(XmlElement)text_list[j];
					ml_data.Xml_Ele_Array[j]=ml_text;
					if(ml_text.HasAttribute("tag")){
						// Dictionary.Add throws on a repeated tag within one language, and the Add
						// on ml_dic below likewise throws on a repeated L value.
						ml_data.Xml_Ele_Dic.Add(ml_text.GetAttribute("tag"),ml_data.Xml_Ele_Array[j]);
					}
				}
				ml_dic.Add(ml_data.Language,ml_data);
			}
			ML_Doc_Dic.Add(ML_Doc,ml_dic);
			return ml_dic;
		}else{
			return null;
		}
	}
}
