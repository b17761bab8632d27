// The library's short example: with the server from selveza_server_sw, it signs in, creates a
// discussion, adds a reply, and prints the caller's discussions with their replies.
// Usage: Example.exe USERNAME PASSWORD
using System;
using DtoRest;

namespace Example
{
    class Program
    {
        static int Main(string[] args)
        {
            DtoDiscussionService service = new HttpDtoDiscussionService();
            service.setUsernamePassword(args[0], args[1]);
            if (!service.authenticate())
            {
                Console.WriteLine("Sign-in failed for " + args[0]);
                return 1;
            }

            DiscussionDto discussion = new DiscussionDto();
            discussion.Title = "Example discussion";
            discussion.Post = new PostDto();
            discussion.Post.Body = "Made by the example.";
            discussion = service.createDiscussion(discussion);
            service.addReply(discussion.Id, "A reply from the example.");

            foreach (DiscussionDto d in service.getMyDiscussions())
            {
                Console.WriteLine(d.Id + ": " + d.Title + " (" + d.Post.Author.UserRealName + "): " + d.Post.Body);
                foreach (ReplyDto reply in service.getReplies(d.Id))
                    Console.WriteLine("    " + reply.Author.UserRealName + ": " + reply.Body);
            }
            return 0;
        }
    }
}
