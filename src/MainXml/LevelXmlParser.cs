/*
 * Turns encrypted level files into two grids of element ids plus a list of hint records, and reads
 * and writes small encrypted XML stores of saves and player data. LoadLevelFromXml finds a level
 * file through GetPathStrings and decrypts it. It shifts every row so the smallest non-hint
 * position lands at cell 0, then fills elementsMatrix and secondPlanMatrix, which the getters and
 * setters serve afterwards. Editor writing needs the order OpenXmlDocument, any number of
 * WriteElement calls, then CloseCurrentXmlDocument, which encrypts the result over the same file.
 * The data methods read, decrypt and parse their file afresh on each call, and UpdateData, AddData
 * and GetListData encrypt and write the whole document back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace MainXml
{
    public class LevelXmlParser
    {
        /// <summary>
        /// One parsed row of a level file; target_x and target_y are set to -1 before a row is
        /// read, so rows without those tags keep -1.
        /// </summary>
        struct LevelDateElement
        {
            public string id;
            public float pos_x;
            public float pos_y;

            public float target_x;
            public float target_y;
        }

        /// <summary>
        /// Player values cached by LoadFromXml; max_level stays 0 and tutorial stays null until a
        /// load fills them.
        /// </summary>
        struct PlayerData
        {
            public int max_level;
            public string[] tutorial;
        }

        private const string configName = "config";
        /// <summary>
        /// Indexed [x, y] after shifting by the level's minimum position, so cell (0, 0) holds the
        /// lowest non-hint x and y; sized levelWidth by levelHeight, with an empty string in unused
        /// cells.
        /// </summary>
        string[,] elementsMatrix;
        /// <summary>
        /// Same shape as elementsMatrix; it holds the non-hint ids containing SECOND, which
        /// LoadLevelFromXml routes here instead.
        /// </summary>
        string[,] secondPlanMatrix;

        /// <summary>
        /// Both stay 0 until LoadLevelFromXml runs, so before then the bounds-checked accessors
        /// return an empty string, ignore writes, or return false.
        /// </summary>
        int levelWidth = 0;
        int levelHeight = 0;

        /// <summary>
        /// Never cleared here, so each LoadLevelFromXml call on the same instance adds its hints
        /// after those already held.
        /// </summary>
        List<levelData> hintList = new List<levelData>();

        PlayerData playerInfo;

        /// <summary>
        /// Set by OpenXmlDocument and used by WriteElement and CloseCurrentXmlDocument; currentFile
        /// stays open between the first and the last of these calls.
        /// </summary>
        XmlDocument  currentDocument;
        System.IO.FileStream currentFile;
        string currentPathFile;

        /// <summary>
        /// The one key passed to every Encrypt and Decrypt call in this class, so level and data
        /// files must be written and read with this same value.
        /// </summary>
        string keyCrypt = "ENCRYPTION_KEY_PLACEHOLDER";

        public LevelXmlParser()
        {

        }

        /// <summary>
        /// Resolves a level or strings file path by platform. On iPhone the file is fetched from
        /// streaming assets with WWW, the loop spins until the request finishes, and its bytes are
        /// copied to persistent data. Each call therefore overwrites that copy and returns the
        /// copy's path.
        /// </summary>
        public string GetPathStrings(string xml_name,string extension=".xml")
        {
            string path;

            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                path = Application.dataPath + "/Raw/"+xml_name + extension;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                string tempPath = System.IO.Path.Combine(Application.streamingAssetsPath, xml_name + extension);   
                WWW loadFile = new WWW(tempPath);   
                while (!loadFile.isDone) {}   
                path = Application.persistentDataPath + "/" + xml_name + extension;   
                System.IO.File.WriteAllBytes(path, loadFile.bytes);
            }
            else
            {
                path = Application.dataPath + "/StreamingAssets/" + xml_name + extension;
            }
            return path;
        }

        /// <summary>
        /// Save files are named after the document with a .data extension inside the saves folder.
        /// </summary>
        string GetPathSaves(string xml_name)
        {
            return GetFolderSaves()+"/" + xml_name+".data";
        }

        /// <summary>
        /// Saves live in persistent data on the macOS editor and on iPhone, and in a Data folder
        /// under the game data elsewhere; only LoadFromXml creates that folder.
        /// </summary>
        string GetFolderSaves()
        {
            string path;

            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.IPhonePlayer)
                path = Application.persistentDataPath;
            else
                path = Application.dataPath  + "/Data";

            return path;
        }

        /// <summary>
        /// Expects root children that are rows, each holding id, pos_x, pos_y and optionally
        /// target_x and target_y. Every row needs an id, because the id is tested with Contains
        /// below and a missing one would stay null.
        /// </summary>
        public void LoadLevelFromXml(string xml_name)
        {
            //1. Load 'xml' doc
            string path_strings = GetPathStrings(xml_name,".data");

            string levelData = System.IO.File.ReadAllText(path_strings);
            // Level files are stored encrypted, so the text is decrypted with keyCrypt before it
            // is parsed.
            levelData = Common.DataProtection.Decrypt(levelData, keyCrypt);

            XmlDocument myXml = new XmlDocument();
            // With no resolver, external DTDs or entities named in the decrypted text are not
            // fetched.
            myXml.XmlResolver = null;
            myXml.LoadXml(levelData);

            //2. Parse xml in list
            List<LevelDateElement> elements_list = new List<LevelDateElement>();
            // Visits every top-level node, including an XML declaration, which has no children and
            // so adds no rows.
            foreach (XmlNode rootNode in myXml.ChildNodes)
            {
                for (int i = 0; i < rootNode.ChildNodes.Count; i++)
                {
                    XmlNode currentRowNode = rootNode.ChildNodes[i];

                    LevelDateElement level_element = new LevelDateElement();

                    //values by default
                    level_element.target_x = -1;
                    level_element.target_y = -1;

                    foreach (XmlNode rowNode in currentRowNode.ChildNodes)
                    {
                        // Tags other than these five are ignored, and a repeated tag overwrites
                        // the value read before it.
                        if (rowNode.LocalName == "id")
                        {
                            level_element.id = rowNode.InnerText;
                        }
                        else if (rowNode.LocalName == "pos_x")
                        {
                            // Parsed with the invariant culture, the same culture WriteElement uses
                            // when it formats these numbers.
                            level_element.pos_x = float.Parse( rowNode.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (rowNode.LocalName == "pos_y")
                        {
                            level_element.pos_y = float.Parse(rowNode.InnerText, CultureInfo.InvariantCulture);
                        }

                        else if (rowNode.LocalName == "target_x")
                        {
                            level_element.target_x = float.Parse(rowNode.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (rowNode.LocalName == "target_y")
                        {
                            level_element.target_y = float.Parse(rowNode.InnerText, CultureInfo.InvariantCulture);
                        }
                    }

                    elements_list.Add(level_element);
                }
            }


            // Bounding box of the non-hint rows only, so hints never widen the grid; positions are
            // truncated to int first, so 2.9 becomes 2 and -0.5 becomes 0.
            int min_x = int.MaxValue, max_x = int.MinValue, min_y = int.MaxValue, max_y = int.MinValue;

            for (int i = 0; i < elements_list.Count; i++)
            {
                if (!elements_list[i].id.Contains("HINT"))
                {
                    int px = (int)elements_list[i].pos_x;
                    int py = (int)elements_list[i].pos_y;

                    min_x = Mathf.Min(min_x, px);
                    max_x = Mathf.Max(max_x, px);
                    min_y = Mathf.Min(min_y, py);
                    max_y = Mathf.Max(max_y, py);
                }
            }

            // Inclusive size: x values 2, 3 and 5 give min 2, max 5 and width 5 + 1 - 2 = 4.
            levelWidth = max_x + 1 - min_x;
            levelHeight = max_y + 1 - min_y;

            elementsMatrix = new string[levelWidth, levelHeight];
            secondPlanMatrix = new string[levelWidth, levelHeight];

            // Cells start as empty strings, not null, so GetElementId returns empty for gaps and
            // CompareElements treats two gaps as equal.
            for (int i = 0; i < levelWidth; i++)
                for (int j = 0; j < levelHeight; j++)
                {
                    elementsMatrix[i, j] = string.Empty;
                    secondPlanMatrix[i, j] = string.Empty;
                }
                    

            //3. Set data in the 'Elements'
            for (int i = 0; i < elements_list.Count; i++)
            {
                // Hint rows go to hintList instead of a cell; all other rows are placed in one of
                // the two matrices.
                string id = elements_list[i].id;

                if (id.Contains ("HINT"))
                {
                    levelData leveldata = new levelData();
                    leveldata.Id = id;
                    // Hint positions shift by the minimum times 1.28, subtracted on x but added on
                    // y, while targets shift by the plain minimum. With pos_x 3.2, pos_y 1, min_x
                    // 2 and min_y 2 this gives PosX 0.64 and PosY 3.56; a target left at -1
                    // becomes -1 minus the minimum.
                    leveldata.PosX = elements_list[i].pos_x - min_x * 1.28f;
                    leveldata.PosY = elements_list[i].pos_y + min_y * 1.28f;
                    leveldata.TargetX = elements_list[i].target_x - min_x;
                    leveldata.TargetY = elements_list[i].target_y - min_y;

                    hintList.Add (leveldata);
                }
                else
                {
                    // Each non-hint row lands in the cell of its shifted position; when two rows
                    // share a cell in the same matrix, the later row overwrites the earlier one.
                    int x = (int)elements_list[i].pos_x - min_x;
                    int y = (int)elements_list[i].pos_y - min_y;

                    // An id could contain both markers, but this test runs only after the HINT
                    // test has failed.
                    if (id.Contains("SECOND"))
                        secondPlanMatrix[x, y] = id;
                    else
                        elementsMatrix[x, y] = id;
                }
            }

       
        }

        public List<levelData> GetHintList()
        {
            return hintList;
        }

        public int GetWidth()
        {
            return levelWidth;
        }

        public int GetHeight()
        {
            return levelHeight;
        }

        /// <summary>
        /// Out-of-range coordinates return an empty string, the same value an unused cell holds.
        /// </summary>
        public string GetElementId(int x, int y)
        {
            if (x >= 0 && y >= 0 && x < levelWidth && y < levelHeight)
                return elementsMatrix[x, y];

            return string.Empty;
        }

        /// <summary>
        /// Out-of-range writes are dropped without any signal.
        /// </summary>
        public void SetElement(int x,int y, string id)
        {
            if (x >= 0 && y >= 0 && x < levelWidth && y < levelHeight)
                elementsMatrix[x, y] = id;
        }

        /// <summary>
        /// True only when both cells are in range and hold the same id; two empty cells count as
        /// equal, and any out-of-range cell gives false.
        /// </summary>
        public bool CompareElements(int x_1, int y_1, int x_2, int y_2)
        {
            if (x_1 >= 0 && y_1 >= 0 && x_1 < levelWidth && y_1 < levelHeight &&
                x_2 >= 0 && y_2 >= 0 && x_2 < levelWidth && y_2 < levelHeight)
            {
                if (elementsMatrix[x_1, y_1] == elementsMatrix[x_2, y_2])
                    return true;
                else
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Unlike the element accessors these check no bounds, so coordinates outside the grid
        /// throw IndexOutOfRangeException, and calls made before LoadLevelFromXml meet a null
        /// matrix.
        /// </summary>
        public string GetSecondPlanId(int x, int y)
        {
            return secondPlanMatrix[x, y];
        }

        public void SetSecondPlan(int x, int y, string id)
        {
            secondPlanMatrix[x, y] = id;
        }

        //Editor
        public void OpenXmlDocument(string file_name)
        {
            // Overwrites the level file with plain, unencrypted XML holding only an empty strings
            // root, so any rows it held are lost. It then opens the file through currentFile,
            // which stays open until CloseCurrentXmlDocument.
            var path_strings = GetPathStrings(file_name, ".data");

            System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(path_strings, System.Text.Encoding.UTF8);
            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement("strings");
            xmlWriter.WriteEndDocument();
            xmlWriter.Close();

            currentPathFile = path_strings;

            currentDocument = new XmlDocument();
            currentDocument.XmlResolver = null;
            currentFile = new System.IO.FileStream(path_strings, System.IO.FileMode.Open);
            currentDocument.Load(currentFile);
        }

        public void CloseCurrentXmlDocument()
        {
            // The stream is closed before the encrypted text is written to the same path, so the
            // write does not meet the open handle.
            currentFile.Close();
            string str_encrypted = GetXMLAsString(currentDocument);
            str_encrypted = Common.DataProtection.Encrypt(str_encrypted, keyCrypt);
            System.IO.File.WriteAllText(currentPathFile, str_encrypted);
        }

        /// <summary>
        /// Needs OpenXmlDocument first. Appends one row under the root with id, pos_x and pos_y
        /// only, formatted with the invariant culture; having no target tags, such rows are read
        /// back by LoadLevelFromXml with targets of -1.
        /// </summary>
        public void WriteElement(string new_id, float new_x, float new_y)
        {
            XmlElement row_element = currentDocument.CreateElement("row");

            XmlElement id_element = currentDocument.CreateElement("id");
            XmlElement pos_x_element = currentDocument.CreateElement("pos_x");
            XmlElement pos_y_element = currentDocument.CreateElement("pos_y");
            XmlText id_text = currentDocument.CreateTextNode(new_id);
            XmlText x_text = currentDocument.CreateTextNode(new_x.ToString(CultureInfo.InvariantCulture));
            XmlText y_text = currentDocument.CreateTextNode(new_y.ToString(CultureInfo.InvariantCulture));
            id_element.AppendChild(id_text);
            pos_x_element.AppendChild(x_text);
            pos_y_element.AppendChild(y_text);
            row_element.AppendChild(id_element);
            row_element.AppendChild(pos_x_element);
            row_element.AppendChild(pos_y_element);
            currentDocument.DocumentElement.AppendChild(row_element);
        }



        //player data

        string GetPathByType(string type_xml,string document)
        {
            // Only the type names saves and strings are recognised; any other value gives an empty
            // path, which the callers' file operations then reject.
            string path = string.Empty;

            if (type_xml == "saves")
                path = GetPathSaves(document);
            else if (type_xml == "strings")
                path = GetPathStrings(document, ".data");

            return path;
        }


        /// <summary>
        /// Serializes the whole document, including any declaration, through a StringWriter so it
        /// can be encrypted as text.
        /// </summary>
        public string GetXMLAsString(XmlDocument myxml)
        {
            System.IO.StringWriter sw = new System.IO.StringWriter();  
            XmlTextWriter tx = new XmlTextWriter( sw );
            myxml.WriteTo(tx); 
            return sw.ToString();
        }   

        public void LoadFromXml(string type_xml,string document)
        {
            // Only the saves folder is created here.
            if (type_xml == "saves")
            {
                string path_dir = GetFolderSaves();
                if (!System.IO.Directory.Exists(path_dir))
                    System.IO.Directory.CreateDirectory(path_dir);
            }

            string path_file = GetPathByType(type_xml, document);

            //1. Check existing 'config' and create
            if (!System.IO.File.Exists(path_file))
            {
                // A missing file is seeded with max_level 1 under player_info: the skeleton is
                // written as plain XML, reloaded, extended, and then encrypted over the same path.
                string str_encrypt=string.Empty;

                System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(path_file, System.Text.Encoding.UTF8);
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("strings");
                xmlWriter.WriteEndDocument();
                xmlWriter.Close();

                XmlDocument tempDoc = new XmlDocument();
                tempDoc.XmlResolver = null;
                tempDoc.Load(path_file);

                XmlElement player_root_element = tempDoc.CreateElement("player_info");
                XmlElement max_number_element = tempDoc.CreateElement("max_level");
                max_number_element.AppendChild(tempDoc.CreateTextNode("1"));

                player_root_element.AppendChild(max_number_element);
                tempDoc.DocumentElement.AppendChild(player_root_element);

                str_encrypt = GetXMLAsString(tempDoc);
                str_encrypt = Common.DataProtection.Encrypt(str_encrypt, keyCrypt);
                System.IO.File.WriteAllText(path_file, str_encrypt);
            }

            //2. Load 'config' file
            string strings_config = System.IO.File.ReadAllText(path_file);
            strings_config = Common.DataProtection.Decrypt(strings_config, keyCrypt);

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // After this, the first max_level element anywhere in the file is parsed with
            // int.Parse, so a file that lacks it or holds non-numeric text throws.
            doc.LoadXml(strings_config);

            //4. Parse 'config' user config
            playerInfo.max_level = int.Parse(doc.GetElementsByTagName("max_level")[0].InnerText);


            //5. Parse tutorial tags
            int tutorial_count = doc.GetElementsByTagName("tutorial").Count;
            // With no tutorial tags, playerInfo.tutorial is left as it was, either null or the
            // array from an earlier load; otherwise it is replaced by their texts in document
            // order.
            if (tutorial_count > 0)
            {
                playerInfo.tutorial = new string[tutorial_count];
                for (int k = 0; k < tutorial_count; k++)
                {
                    string str = doc.GetElementsByTagName("tutorial")[k].InnerText;
                    playerInfo.tutorial[k] = str;
                }
            }
        }

        /// <summary>
        /// Sets the text of the first variable element whose direct parent is named group, first
        /// creating the file with an empty strings root if it is missing. With no such element it
        /// hands over to AddData, which reloads the file and appends the element, and then returns
        /// without writing here.
        /// </summary>
        public void UpdateData(string type_xml,string document,string group,string variable,string value)
        {
            string path_file = GetPathByType(type_xml, document);

            //Check existing file and create
            if (!System.IO.File.Exists(path_file))
            {
                string str_encrypt = string.Empty;

                System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(path_file, System.Text.Encoding.UTF8);
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("strings");
                xmlWriter.WriteEndDocument();
                xmlWriter.Close();

                XmlDocument tempDoc = new XmlDocument();
                tempDoc.XmlResolver = null;
                tempDoc.Load(path_file);

                str_encrypt = GetXMLAsString(tempDoc);
                str_encrypt = Common.DataProtection.Encrypt(str_encrypt, keyCrypt);
                System.IO.File.WriteAllText(path_file, str_encrypt);
            }

            string strings = System.IO.File.ReadAllText(path_file);
            strings = Common.DataProtection.Decrypt(strings, keyCrypt);

            //Check existing variable
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(strings);

            XmlNodeList list_variables = doc.GetElementsByTagName(variable);
            bool existing_variable = false;
            for (int k = 0; k < list_variables.Count; k++)
            {
                // Matches on the parent's name only, so a group of that name at any depth in the
                // tree counts.
                if (list_variables[k].ParentNode.LocalName == group)
                {
                    list_variables[k].InnerText = value;
                    existing_variable = true;
                    break;
                }
            }

            if (!existing_variable)
            {
                AddData(type_xml, document, group, variable, value);
                return;
            }


            string str_encrypted = GetXMLAsString(doc);
            str_encrypted =  Common.DataProtection.Encrypt(str_encrypted, keyCrypt);
            System.IO.File.WriteAllText(path_file, str_encrypted);
        }


        /// <summary>
        /// Appends a new variable element even when one already exists, so repeated calls leave
        /// duplicates, of which GetValue and UpdateData reach only the first.
        /// </summary>
        public void AddData(string type_xml, string document, string group, string variable, string value)
        {
            string path_file = GetPathByType(type_xml, document);


            if (!System.IO.File.Exists(path_file))
            {
                string str_encrypt = string.Empty;

                System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(path_file, System.Text.Encoding.UTF8);
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("strings");
                xmlWriter.WriteEndDocument();
                xmlWriter.Close();

                XmlDocument tempDoc = new XmlDocument();
                tempDoc.XmlResolver = null;
                tempDoc.Load(path_file);

                str_encrypt = GetXMLAsString(tempDoc);
                str_encrypt = Common.DataProtection.Encrypt(str_encrypt, keyCrypt);
                System.IO.File.WriteAllText(path_file, str_encrypt);
            }


            string strings = System.IO.File.ReadAllText(path_file);
            strings = Common.DataProtection.Decrypt(strings, keyCrypt);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(strings);

            //check existing group
            bool existing_group = doc.GetElementsByTagName(group).Count > 0;
            XmlElement root;
            if (existing_group)
            {
                // The first element with the group's name anywhere in the document is used; if
                // there is none, a new one is created.
                root = (XmlElement)doc.GetElementsByTagName(group)[0];
            }
            else
            {
                root = doc.CreateElement(group);
            }

            XmlElement variable_element = doc.CreateElement(variable);
            XmlText variable_text = doc.CreateTextNode(value);
            variable_element.AppendChild(variable_text);
            root.AppendChild(variable_element);
            // AppendChild detaches an existing group from where it was and makes it the last child
            // of the root, so a reused group moves after its siblings, even if it was nested
            // deeper.
            doc.DocumentElement.AppendChild(root);

            string str_encr = GetXMLAsString(doc);
            str_encr = Common.DataProtection.Encrypt(str_encr, keyCrypt);
            System.IO.File.WriteAllText(path_file, str_encr);
        }

        /// <summary>
        /// Returns the texts of every variable element under a parent named group, in document
        /// order, or an empty list if none match; the file must already exist. Afterwards it writes
        /// the same parsed document back, re-encrypted, without changing it.
        /// </summary>
        public List<string> GetListData(string type_xml, string document, string group, string variable)
        {
            string path_file = GetPathByType(type_xml, document);


            XmlDocument doc;
            string str_encrypted=string.Empty;

            string strings = System.IO.File.ReadAllText(path_file);
            strings = Common.DataProtection.Decrypt(strings, keyCrypt);

            doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(strings);

            //parsing
            List<string> result_list = new List<string>();
            XmlNodeList variables_list = doc.GetElementsByTagName(variable);
            for (int k = 0; k < variables_list.Count; k++)
            {
                if (variables_list[k].ParentNode.LocalName == group)
                {
                    result_list.Add(variables_list[k].InnerText);
                }
            }

            str_encrypted = GetXMLAsString(doc);
            str_encrypted = Common.DataProtection.Encrypt(str_encrypted, keyCrypt);
            System.IO.File.WriteAllText(path_file, str_encrypted);

            return result_list;
        }

        /// <summary>
        /// Returns the text of the first variable under a parent named group, or an empty string
        /// when none matches; unlike GetListData it does not write the file back.
        /// </summary>
        public string GetValue(string type_xml, string document, string group, string variable)
        {
            string path_file = GetPathByType(type_xml, document);


            XmlDocument doc;
            string str_encrypted = System.IO.File.ReadAllText(path_file);
            str_encrypted = Common.DataProtection.Decrypt(str_encrypted, keyCrypt);

            doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(str_encrypted);

            //parsing
            string result = string.Empty;
            XmlNodeList variables_list = doc.GetElementsByTagName(variable);
            for (int k = 0; k < variables_list.Count; k++)
            {
                if (variables_list[k].ParentNode.LocalName == group)
                {
                    result = variables_list[k].InnerText;
                    break;
                }
            }

            return result;
        }


        /// <summary>
        /// Maps the parent name of each variable element to its text: a score of 5 under a and 7
        /// under b gives a mapped to 5 and b to 7. Dictionary.Add throws ArgumentException when two
        /// matches share a parent name.
        /// </summary>
        public Dictionary<string,string> GetCoupleData(string type_xml, string document, string variable)
        {

            string path_file = GetPathByType(type_xml, document);


            XmlDocument doc;
            string str_encrypted = System.IO.File.ReadAllText(path_file);
            str_encrypted = Common.DataProtection.Decrypt(str_encrypted, keyCrypt);

            doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(str_encrypted);

            Dictionary<string, string> result_list = new Dictionary<string, string>();
            XmlNodeList variables_list = doc.GetElementsByTagName(variable);
            for (int k = 0; k < variables_list.Count; k++)
            {
                result_list.Add(variables_list[k].ParentNode.LocalName, variables_list[k].InnerText);
            }

            return result_list;
        }

        /// <summary>
        /// Returns the value cached by the last LoadFromXml, or 0 if that has not run.
        /// </summary>
        public int GetPlayerMaxLevel()
        {
            return playerInfo.max_level;
        }
    }
}
