/*
 * Holds one custom findable target and converts it to and from a SimpleJSON object.
 * ConvertFromJSON branches on "type": "character" entries get the fixed id "character", an
 * animation and a sprite name per body part, while any other type takes its id from "id". Both
 * branches then read name, description, position and sort_order. ConvertToJSON writes the same
 * shared fields and tests id to choose which branch to write. The runtime fields gameObject,
 * findable, preview and found are not written to JSON.
 */
using UnityEngine;
using SimpleJSON;

public class CustomFindableData
{
    /// <summary>
    /// Read from "sort_order". CustomTargetInterface sorts the spawned sprites relative to one
    /// below this, so sort_order 5 gives 4.
    /// </summary>
    public int baseSortOrder = 0;
    public string id = string.Empty;
    public string name = string.Empty;
    public string description = string.Empty;
    public Vector2 position = Vector2.zero;
    /// <summary>
    /// Filled by CustomTargetInterface when it spawns the target, not by the JSON conversion.
    /// </summary>
    public GameObject gameObject;
    public Findable findable;
    public TargetPreview preview;
    /// <summary>
    /// Read by CustomTargetInterface to answer found queries and to check whether every custom
    /// target is found.
    /// </summary>
    public bool found;

    // for character type
    public string animation = "DefaultIdle";
    public string headSpriteName = string.Empty;
    public string bodySpriteName = string.Empty;
    public string armLSpriteName = string.Empty;
    public string armRSpriteName = string.Empty;
    public string legLSpriteName = string.Empty;
    public string legRSpriteName = string.Empty;

    public static CustomFindableData ConvertFromJSON(JSONObject jsonTarget)
    {
        CustomFindableData possibleTarget = new CustomFindableData();
        
        Debug.Log(jsonTarget.ToString());

        // Any other or missing type value takes the else branch and is handled as a plain target.
        if (jsonTarget["type"] == "character")
        {
            // The fixed id "character" is the marker that ConvertToJSON and CustomTargetInterface
            // test for. It is also the prefab name CustomTargetInterface looks for.
            possibleTarget.id = "character";
            possibleTarget.animation = jsonTarget["animation"];
            // Each part entry names its slot in "part" and its sprite in "id". Unknown slots fall
            // to default and are ignored, and a repeated slot keeps the last entry.
            for (int i = 0; i < jsonTarget["parts"].Count; i++)
            {
                switch (jsonTarget["parts"][i]["part"].Value)
                {
                    case "head":
                        possibleTarget.headSpriteName = jsonTarget["parts"][i]["id"];
                        break;
                    case "body":
                        possibleTarget.bodySpriteName = jsonTarget["parts"][i]["id"];
                        break;
                    case "armL":
                        possibleTarget.armLSpriteName = jsonTarget["parts"][i]["id"];
                        break;
                    case "armR":
                        possibleTarget.armRSpriteName = jsonTarget["parts"][i]["id"];
                        break;
                    case "legL":
                        possibleTarget.legLSpriteName = jsonTarget["parts"][i]["id"];
                        break;
                    case "legR":
                        possibleTarget.legRSpriteName = jsonTarget["parts"][i]["id"];
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            // CustomTargetInterface picks the prefab whose name equals this id.
            possibleTarget.id = jsonTarget["id"];
        }

        possibleTarget.name = jsonTarget["name"];
        possibleTarget.description = jsonTarget["description"];
        // Position is a two-element array, for example [1.5, -2] gives (1.5, -2).
        possibleTarget.position.x = jsonTarget["position"][0].AsFloat;
        possibleTarget.position.y = jsonTarget["position"][1].AsFloat;
        possibleTarget.baseSortOrder = jsonTarget["sort_order"].AsInt;

        return possibleTarget;
    }

    public JSONObject ConvertToJSON()
    {
        JSONObject jsonOut = new JSONObject();
        jsonOut.Add("name", new JSONString(name));
        jsonOut.Add("description", new JSONString(description));
        JSONArray positionArray = new JSONArray();
        positionArray.Add(new JSONNumber(position.x));
        positionArray.Add(new JSONNumber(position.y));
        jsonOut.Add("position", positionArray);
        jsonOut.Add("sort_order", new JSONNumber(baseSortOrder));

        // Same marker test as ConvertFromJSON, so a character written here reads back with id
        // "character".
        if (id == "character")
        {
            jsonOut.Add("type", "character");
            JSONArray partsArray = new JSONArray();
            partsArray.Add("head", new JSONString("TODO"));
            partsArray.Add("body", new JSONString("TODO"));
            partsArray.Add("armL", new JSONString("TODO"));
            partsArray.Add("armR", new JSONString("TODO"));
            partsArray.Add("legL", new JSONString("TODO"));
            partsArray.Add("legR", new JSONString("TODO"));
            jsonOut.Add("parts", partsArray);
            jsonOut.Add("animation", animation);
        }
        else
        {
            // Any non-character is written as type "default" with its id, which ConvertFromJSON
            // reads back through its else branch.
            jsonOut.Add("type", "default");
            jsonOut.Add("id", new JSONString(id));
        }

        return jsonOut;
    }

}
