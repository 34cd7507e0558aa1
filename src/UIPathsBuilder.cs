/*
 * Builds and prints a JSON-like skeleton of every Text component's hierarchy. Each Text is nested
 * under its ancestors' names and holds an empty "Text" value. Resources.FindObjectsOfTypeAll also
 * returns inactive objects and assets outside scenes. Each Text gets its own fully nested block,
 * so shared ancestors appear once per Text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPathsBuilder : MonoBehaviour {
    Text[] texts;
    string json_file_text = "{\n";

    // Use this for initialization
    void Start() {
        texts = Resources.FindObjectsOfTypeAll<Text>();

        for (int i = 0; i < texts.Length; ++i) {
            List<Transform> path = new List<Transform>();
            // Collects ancestors from the immediate parent up to the root, then reverses them into
            // root-first order.
            for (Transform transform = texts[i].transform; transform.parent != null; transform = transform.parent) {
                path.Add(transform.parent);
            }
            path.Reverse();
            if (path.Count > 0) {
                // Drops the topmost ancestor, so paths start below the root: for
                // Canvas/Panel/Label the path becomes [Panel].
                path.RemoveAt(0);
            }
            for (int j = 0; j < path.Count; ++j) {
                for (int h = 0; h < j; ++h) {
                    json_file_text += "    ";
                }
                json_file_text += "    \"" + path[j].name + "\": {\n";
            }
            for (int j = 0; j < path.Count; ++j) {
                json_file_text += "    ";
            }
            json_file_text += "    \"" + texts[i].name + "\": {\n";

            for (int j = 0; j < path.Count; ++j) {
                json_file_text += "    ";
            }
            json_file_text += "        \"Text\": \"\"\n";

            for (int j = 0; j < path.Count; ++j) {
                json_file_text += "    ";
            }
            json_file_text += "    }\n";

            // Closes one brace per path level, deepest first. Only the outermost closing brace
            // gets a comma, and only when another Text follows.
            for (int j = path.Count; j > 0; --j) {
                for (int h = 0; h < j; ++h) {
                    json_file_text += "    ";
                }
                if ((j - 1) == 0 && (i + 1) < texts.Length) {
                    json_file_text += "},\n";
                }
                else {
                    json_file_text += "}\n";
                }
            }
        }
        json_file_text += "}";

        print(json_file_text);
    }
}
