using System.Collections.Generic;

public class ConvertThread
{
  public static void ThreadProc()
  {
    ConvertParams convertParams = null;
    // Files run strictly one after another on this thread; currentFile is bumped before each
    // conversion so it counts the file now in progress.
    using (List<ConvertParams>.Enumerator enumerator = Transcoder.convertFilesList.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        convertParams = enumerator.Current;
        ++Transcoder.currentFile;
        Transcoder.convertParams = convertParams;
        Transcoder.doConvert();
      }
    }
    // Indexing item 0 assumes the list is non-empty.
    Transcoder.conversionInProgress = false;
    Transcoder.convertFilesList[0].convertThread.Abort();
    Transcoder.convertFilesList[0].convertThread = null;
  }
}
