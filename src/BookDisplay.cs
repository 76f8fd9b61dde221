/*
 * Builds a text listing of every reaction in the assigned list once at start. Each reaction is
 * written as its inputs joined by plus signs, an arrow, then its outputs, with each reactant shown
 * as its visible name and speed in m/s, and reactions are separated by blank lines.
 */
using UnityEngine;

public class BookDisplay : MonoBehaviour {
    public TypeReactionList book;
    public TextMesh textList;

    // Use this for initialization
    void Start () {
        string text = "";

        if (book)
        {
            foreach (TypeReaction tReact in book.reactions)
            {
                string reaction = "";
                // isFirst suppresses the separator before the first reactant, so two inputs read
                // like "A 5m/s + B 3m/s".
                bool isFirst = true;
                foreach (TypeReaction.TypeReactant part in tReact.inputs)
                {
                    if (!isFirst)
                    {
                        reaction += " + ";
                    }
                    reaction += part.part.visibleName + " " + part.speed+"m/s";
                    isFirst = false;
                }
                reaction += "    ===>>>   ";
                isFirst = true;
                foreach (TypeReaction.TypeReactant part in tReact.outputs)
                {
                    if (!isFirst)
                    {
                        reaction += " + ";
                    }

                    reaction += part.part.visibleName + " " + part.speed+"m/s";
                    isFirst = false;
                }

                text += reaction + "\n\n";
            }

            // Only written when a book is assigned; with none, the text mesh keeps whatever text
            // it already had.
            textList.text = text;
        }
    }
    
    // Update is called once per frame
    void Update () {
		
	}
}
