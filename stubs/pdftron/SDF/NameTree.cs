// Stand-in for PDFTron PDFNet .NET: name trees (EmbeddedFiles, Dests) and the SDF key names the callers use.
using System;
using System.Collections.Generic;

namespace pdftron.SDF
{
    public static class Keys
    {
        public const string Name = "Name";
        public const string k_AS = "AS";
        public const string k_Kids = "Kids";
        public const string k_N = "N";
        public const string k_Off = "Off";
        public const string k_Opt = "Opt";
    }

    public class NameTree : IDisposable
    {
        private readonly Obj _root;

        public NameTree(Obj name_tree) { _root = name_tree; }

        public Obj GetSDFObj() => _root;
        public bool IsValid() => _root != null && _root.IsDict();
        public void Dispose() { }

        /// <summary>The tree /Root/Names/<paramref name="name"/>; not valid when the document has none.</summary>
        public static NameTree Find(SDFDoc doc, string name) => new NameTree(doc.GetTrailer().FindObj("Root")?.FindObj("Names")?.FindObj(name));

        public static NameTree Create(SDFDoc doc, string name)
        {
            Obj root = doc.GetTrailer().FindObj("Root");
            Obj names = root.FindObj("Names") ?? root.PutDict("Names");
            Obj tree = names.FindObj(name);
            if (tree == null) { tree = doc.CreateIndirectDict(); tree.PutArray("Names"); names.Put(name, tree); }
            return new NameTree(tree);
        }

        /// <summary>Adds the entry to the root's /Names array, kept sorted by key.</summary>
        public void Put(byte[] key, Obj value)
        {
            Obj arr = _root.FindObj("Names") ?? _root.PutArray("Names");
            string k = System.Text.Encoding.GetEncoding(28591).GetString(key);
            int i = 0;
            while (i + 1 < arr.Size() && string.CompareOrdinal(System.Text.Encoding.GetEncoding(28591).GetString(arr.GetAt(i).GetBuffer() ?? new byte[0]), k) < 0) i += 2;
            arr.items.Insert(i, Obj.MakeString(key));
            arr.items.Insert(i + 1, value.objNum > 0 ? new Obj(ObjKind.Ref) { doc = value.doc, objNum = value.objNum } : value);
        }

        public NameTreeIterator GetIterator()
        {
            List<KeyValuePair<Obj, Obj>> all = new List<KeyValuePair<Obj, Obj>>();
            if (IsValid()) Collect(_root, all, new HashSet<Obj>());
            return new NameTreeIterator(all);
        }

        private static void Collect(Obj node, List<KeyValuePair<Obj, Obj>> all, HashSet<Obj> seen)
        {
            if (!seen.Add(node)) return;
            Obj names = node.FindObj("Names");
            if (names != null) for (int i = 0; i + 1 < names.Size(); i += 2) all.Add(new KeyValuePair<Obj, Obj>(names.GetAt(i), names.GetAt(i + 1)));
            Obj kids = node.FindObj("Kids");
            if (kids != null) for (int i = 0; i < kids.Size(); i++) Collect(kids.GetAt(i), all, seen);
        }
    }

    public class NameTreeIterator : DictIterator
    {
        private readonly List<KeyValuePair<Obj, Obj>> _all;
        private int _i;

        internal NameTreeIterator(List<KeyValuePair<Obj, Obj>> all) : base(null, 0) { _all = all; }

        public override bool HasNext() => _i < _all.Count;
        public override void Next() { _i++; }
        public override Obj Key() => _all[_i].Key;
        public override Obj Value() => _all[_i].Value;
    }
}
