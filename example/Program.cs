// Plays Unity's part for a ScrollListView: builds the scene and the item prefab, sets a list of
// 30 rows, scrolls to the middle, runs frames and prints which rows have views and where.
using System;
using System.Linq;
using DraneTro.Arch.View;
using DraneTro.Arch.View.Lists;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The item prefab: a 300x40 row with a child label, registered in Resources as "Row".
var prefab = new GameObject("Row", typeof(RectTransform));
prefab.SetActive(false); // a prefab asset sits in no scene
((RectTransform)prefab.transform).sizeDelta = new Vector2(300f, 40f);
var label = new GameObject("Label", typeof(RectTransform));
label.transform.SetParent(prefab.transform, false);
prefab.AddComponent<RowView>().label = label.AddComponent<TMP_Text>();
Host.AddResource("Row", prefab);

// The scene: a 300x200 viewport with a ScrollRect and a content child anchored top-left.
var viewport = new GameObject("Viewport", typeof(RectTransform));
((RectTransform)viewport.transform).sizeDelta = new Vector2(300f, 200f);
var scrollRect = viewport.AddComponent<ScrollRect>();
var content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
content.SetParent(viewport.transform, false);
content.anchorMin = content.anchorMax = content.pivot = new Vector2(0f, 1f);
content.sizeDelta = new Vector2(300f, 0f);
scrollRect.content = content;
var list = viewport.AddComponent<ScrollListView>();

var rows = Enumerable.Range(0, 30).Select(i => (IHasKey)new Row("row" + i, "Row " + i)).ToArray();
list.model = new CollectionViewModel(() => rows);
Print("at the top");

scrollRect.verticalNormalizedPosition = 0.5f;
for (var i = 0; i < 3; i++) Host.Frame(1f / 60f);
Print("scrolled to the middle");

void Print(string when)
{
	Console.WriteLine($"{when}: content {content.sizeDelta}, scrolled {content.anchoredPosition.y}");
	for (var i = 0; i < content.childCount; i++)
	{
		var view = content.GetChild(i).GetComponent<RowView>();
		Console.WriteLine($"  '{view.label.text}' at {view.rectTransform.anchoredPosition}");
	}
}

[AttachView("Row")]
sealed class Row : IHasKey
{
	public Key key { get; }
	public readonly string text;

	public Row(string key, string text)
	{
		this.key = key;
		this.text = text;
	}
}

// The game's row view: shows the row's text in its label.
class RowView : KeyedUIView<Row>
{
	public TMP_Text label;

	protected override void Render()
	{
		label.text = model.text;
	}
}
