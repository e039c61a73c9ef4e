/*
 * COM class id and ProgId under which ModAXFService is registered.
 */
namespace DTMAxfServicePA {
  public class LocalDefinitions {
    public const string DTM_CLASSID = "EDABF371-663D-4267-9132-CF1E06D5B85C";
    public const string DTM_PROGID = "YOKPBSdkService.modAXFPA";


  }// EOC
}
