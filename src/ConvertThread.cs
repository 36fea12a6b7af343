public class ConvertThread
{
  public static void ThreadProc()
  {
    // Files run strictly one after another on this thread; currentFile is bumped before each
    // conversion so it counts the file now in progress.
    foreach (ConvertParams convertParams in Transcoder.convertFilesList)
    {
      ++Transcoder.currentFile;
      Transcoder.convertParams = convertParams;
      Transcoder.doConvert();
    }
    // Indexing item 0 assumes the list is non-empty.
    Transcoder.conversionInProgress = false;
    Transcoder.convertFilesList[0].convertThread.Abort();
    Transcoder.convertFilesList[0].convertThread = null;
  }
}
