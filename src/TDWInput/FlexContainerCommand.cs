/*
 * Empty base that groups the Flex container commands and adds no members.
 */
namespace TDWInput {
  public abstract class FlexContainerCommand : Command {

  }
}
